/*
 * Fetches the score list for a stage and difficulty. Each child of the reply's data node becomes a
 * Score built from its user and score attributes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

using LUFAPI.application;
using LUFAPI.connections;
using LUFAPI.events;

namespace LUFAPI.net.stateservice
{
	public class GetToplist : AStateServiceRequest
	{
		public GetToplist(int stage, int difficulty)
		{
			Dictionary<string, string> header = new Dictionary<string, string>();
			header.Add ("stage", stage.ToString ());
			header.Add ("difficulty", difficulty.ToString ());
			
			create ("gettoplist", header, null);
		}
		
		protected override void ResponseSuccess(StateServiceEventData eData)
		{
			List<Score> scores = new List<Score>();

			try
			{
				if(eData.DataNode != null)
				{
					// A missing attribute or a bad number ends the loop silently, and the scores
					// read so far are kept. Every Score gets the current time, not a date from the
					// reply.
					foreach(XmlNode node in eData.DataNode.ChildNodes)
					{
						scores.Add (new Score(node.Attributes["user"].Value, int.Parse (node.Attributes["score"].Value), DateTime.Now));
					}
				}
			}
			catch {}

			data = scores.ToArray();
			
			base.ResponseSuccess (eData);
		}

		public Score[] Scores
		{
			get{
				if(data != null)
				{
					return (Score[])data;
				}
				else
				{
					return null;
				}
			}
		}
	}

	public class Score
	{
		public int Value;
		public string User = "";
		public DateTime Date = DateTime.Now;

		public Score(string user, int value, DateTime date)
		{
			User 		= user;
			Value 		= value;
			Date 		= date;
		}
	}
}
