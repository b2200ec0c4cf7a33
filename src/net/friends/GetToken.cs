/*
 * Requests the service token that other friends calls need. Unlike them, its execute starts its
 * own request directly instead of fetching a token first, and a success stores the token string in
 * data.
 */
using UnityEngine;

using LUFAPI.application;
using LUFAPI.events;
using LUFAPI.connections;

using LUFAPI.net.friends.utils;
using LUFAPI.net.request;

namespace LUFAPI.net.friends
{	
	public class GetToken : AFriendsRequest
	{
		public static bool UseTestUser = false;

		public GetToken()
		{
			//no input
			create ("token", "");
		}
		
		public override void execute()
		{
			request.startRequest ();
		}
		
		protected override void ResponseSuccess(FriendsEventData eData)
		{
			data = eData.getVal("token");
			
			base.ResponseSuccess (eData);
		}
		
		protected override void ResponseFailure(FriendsEventData eData)
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log("GetToken Error - " + eData.ErrorText);
			}
			base.ResponseFailure (eData);
		}		
	}
}
