/*
 * Fetches the user's currency balance. It parses the balance key as an integer into value before
 * notifying the success listener.
 */
using UnityEngine;

using LUFAPI.application;
using LUFAPI.events;
using LUFAPI.connections;

using LUFAPI.net.friends.utils;

namespace LUFAPI.net.friends
{	
	public class GetBalance : AFriendsRequest
	{
		public int value;

		public GetBalance()
		{
			create ("balance", "");
		}
		
		protected override void ResponseSuccess(FriendsEventData eData)
		{
			value = int.Parse (eData.getVal("balance"));
			
			base.ResponseSuccess (eData);
		}
	}
}
