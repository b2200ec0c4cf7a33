/*
 * Base class for friends-service calls. A subclass calls create in its constructor, which builds a
 * FriendsHTTPRequest component on a new GameObject, picks its URL from the method name and hooks
 * its result callbacks. execute first runs a GetToken request. On success the token is copied onto
 * the stored request and that request starts; a token failure is routed to the failure listener.
 * Username and the signed-in flag are static, so every request shares them.
 */
using UnityEngine;
using System.Collections.Generic;

using LUFAPI.application;
using LUFAPI.connections;
using LUFAPI.events;
using LUFAPI.net.request;

namespace LUFAPI.net.friends
{		
	public abstract class AFriendsRequest
	{
		protected FriendsHTTPRequest 
						request;
		private static string
						username = "";
		private static bool
						isSignedIn = false;
		
		protected FriendsEvent
						responseSuccessEvent,
						responseFailureEvent,
						userSignedInEvent,
						userNotSignedInEvent;

		protected static Dictionary<string, string>
						stateDictionary;

		public object
						data = null;

		private GetToken tokenRequest;

		/// <summary>
		/// Must run before execute or Token, since both use the request it creates. Unknown method
		/// names, including token, fall back to the token URL; for example, create("deposit", "5")
		/// targets depositUrl with the value 5.
		/// </summary>
		protected void create(string method, string value)
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log(method);
			}

			GameObject _go = new GameObject ();
			_go.name = "AFriendsRequest - " + method;
			request = _go.AddComponent<FriendsHTTPRequest>();		

			request.IsEncrypted = ApplicationSettings.FRIENDS_IS_ENCRYPTED;

			string useUrl = ApplicationSettings.Instance.tokenUrl;
			if(method == "balance")
			{
				useUrl = ApplicationSettings.Instance.balanceUrl;
			}
			else if(method == "withdraw")
			{
				useUrl = ApplicationSettings.Instance.withdrawUrl;
			}
			else if(method == "deposit")
			{
				useUrl = ApplicationSettings.Instance.depositUrl;
			}
			else if(method == "friendshipList")
			{
				useUrl = ApplicationSettings.Instance.friendshipUrl;
				// Only the friendship list turns off useHTTPBody; every other method leaves that
				// setting untouched.
				request.useHTTPBody = false;
			}
	
			request.Url = useUrl;
			request.value = value;
			
			request.CallSuccess += new FriendsEvent (ResponseSuccess);
			request.CallFailed  += new FriendsEvent (ResponseFailure);
		}

		public void setListeners(FriendsEvent successEvent, FriendsEvent failureEvent, FriendsEvent signedInEvent, FriendsEvent notSignedInEvent)
		{
			responseSuccessEvent = successEvent;
			responseFailureEvent = failureEvent;
			userSignedInEvent  	 = signedInEvent;
			userNotSignedInEvent = notSignedInEvent;
		}

		public virtual void execute()
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log ("executing...");
			}

			getToken();
		}

		protected virtual void ResponseSuccess(FriendsEventData eData)
		{
			if(responseSuccessEvent != null)
			{
				responseSuccessEvent(eData);
			}
		}

		protected virtual void ResponseFailure(FriendsEventData eData)
		{
			if(responseFailureEvent != null)
			{
				responseFailureEvent(eData);
			}
		}

		private void getToken()
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log ("get token...");
			}
			tokenRequest = new GetToken ();
			tokenRequest.responseSuccessEvent += tokenResponseSuccess;
			tokenRequest.responseFailureEvent += tokenResponseFailure;
			// The not-signed-in handler is read at this moment, so setListeners must be called
			// before execute for that listener to reach the token request.
			tokenRequest.userNotSignedInEvent += userNotSignedInEvent;
			tokenRequest.execute ();
		}

		protected void tokenResponseSuccess(FriendsEventData eData)
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log ("token success...");
			}
			// The token comes from the token key in the token request's reply, and the stored
			// request starts only once that token is set.
			request.token = eData.getVal("token");
			request.startRequest();
		}

		protected void tokenResponseFailure(FriendsEventData eData)
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log ("token failure...");
			}
			ResponseFailure(eData);
		}

		protected void fireUserIsLoggedIn(FriendsEventData eData)
		{
			if(userSignedInEvent != null)
			{
				userSignedInEvent(eData);
			}
		}
		
		protected void fireUserNotLoggedIn(FriendsEventData eData)
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log ("User not signed in");
			}
			IsSignedIn = false;
			if(userNotSignedInEvent != null)
			{
				userNotSignedInEvent(eData);
			}
		}

		public string Token
		{
			get{return request.token;}
		}

		virtual protected void destroyUnprogressedPart()
		{
            clean();
		}

		virtual protected void destroyProgressedPart()
		{
			data = null;
		}
		
		/// <summary>
		/// Drops only the reference; the GameObject that holds the component is not destroyed here.
		/// </summary>
		protected void clean()
		{
            request = null;
		}

		public static string Username {
			get {
				return username;
			}
			set {
				username = value;
			}
		}

		public static bool IsSignedIn {
			get {
				return isSignedIn;
			}
			set {
				isSignedIn = value;
			}
		}
	}
}
