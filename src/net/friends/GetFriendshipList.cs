/*
 * Friends request for the game friendship list, which turns the returned "friends" value into an
 * array of XML strings.
 */
using System.Collections.Generic;
using LUFAPI.events;
using System.Xml;

namespace LUFAPI.net.friends
{
	public class GetFriendshipList : AFriendsRequest
	{
		public string[] friends;

		public GetFriendshipList ()
		{
			create ("friendshipList","");
		}

		protected override void ResponseSuccess (FriendsEventData eData)
		{
			XmlDocument d = new XmlDocument();

			// The value can hold several sibling elements, so it is wrapped in one root to parse
			// as a document; an empty value gives an empty array, and malformed XML makes LoadXml
			// throw.
			string xmlString = "<friends>" + eData.getVal("friends") + "</friends>";

			d.LoadXml(xmlString);
			List<string> friends = new List<string>();
			foreach(XmlNode n in d.FirstChild.ChildNodes)
			{
				friends.Add(n.OuterXml);
			}
			this.friends = friends.ToArray();

			// The friends array is filled before base.ResponseSuccess is called.
			base.ResponseSuccess (eData);
		}
	}
}
