/*
 * Saves an XML state document for a stage and difficulty. Once the service confirms the save, the
 * same document is cached through cacheState, with the stage and difficulty read back from the
 * request header.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

using LUFAPI.application;
using LUFAPI.connections;
using LUFAPI.events;

namespace LUFAPI.net.stateservice
{
	public class SaveState : AStateServiceRequest
	{
		/// <summary>
		/// Kept so that the exact document that was sent can be cached after a successful save.
		/// </summary>
		private XmlDocument mainSaveData;

		public SaveState (XmlDocument saveData, int stage, int difficulty)
		{
			mainSaveData 		= saveData;

			Dictionary<string, string> header = new Dictionary<string, string>();
			header.Add ("stage", stage.ToString());
			header.Add ("difficulty", difficulty.ToString ());
			
			create ("savestate", header, saveData);
		}
		
		protected override void ResponseSuccess (StateServiceEventData eData)
		{
			cacheState (int.Parse (request.Header ["stage"]), int.Parse (request.Header ["difficulty"]), mainSaveData.OuterXml);

			base.ResponseSuccess (eData);
		}

		protected override void destroyUnprogressedPart ()
		{
			base.destroyUnprogressedPart ();

			mainSaveData = null;
		}
	}
}
