using System;
using System.Collections.Generic;

using LUFAPI.application;
using LUFAPI.events;
using LUFAPI.net.friends.utils;

namespace LUFAPI.net.request
{
	public class FriendsHTTPRequest : UnityUrlRequest
	{
		public new event FriendsEvent	CallSuccess;
		public new event FriendsEvent	CallFailed;

		public bool						useHTTPBody = true;
		public string					value = "";
		public string					token = "";

		public override void startRequest ()
		{
			UrlParams = new Dictionary<string, string>();
			if (useHTTPBody)
			{
				UrlParams.Add("token", token);
				UrlParams.Add("value", value);
			}
			else
			{
				Url = Url + "?token=" + Uri.EscapeDataString(token) + "&value=" + Uri.EscapeDataString(value);
			}
			base.startRequest ();
		}

		protected override void raiseSuccess (string text)
		{
			if (IsEncrypted)
			{
				text = AES.decrypt(text, ApplicationSettings.FRIENDS_ENCRYPTION_KEY, ApplicationSettings.FRIENDS_INITIALIZATION_VECTOR);
			}
			ResponseText = text;
			if (CallSuccess != null)
			{
				CallSuccess(new FriendsEventData("", ResponseText));
			}
		}

		protected override void raiseError (string msg)
		{
			ErrorText = msg;
			if (CallFailed != null)
			{
				CallFailed(new FriendsEventData(ErrorText, ""));
			}
		}
	}
}
