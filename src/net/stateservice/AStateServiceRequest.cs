using UnityEngine;
using System.Collections.Generic;
using System.Xml;

using LUFAPI.application;
using LUFAPI.events;
using LUFAPI.net.request;

namespace LUFAPI.net.stateservice
{
	public abstract class AStateServiceRequest
	{
		protected StateServiceHTTPRequest
						request;
		private static string
						username = "";
		private static bool
						isSignedIn = false;

		protected StateServiceEvent
						responseSuccessEvent,
						responseFailureEvent,
						userSignedInEvent,
						userNotSignedInEvent;

		protected static Dictionary<string, string>
						stateDictionary = new Dictionary<string, string>();

		public object
						data = null;

		protected void create(string method, Dictionary<string, string> header, XmlDocument xmlData)
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log(method);
			}

			GameObject _go = new GameObject ();
			_go.name = "AStateServiceRequest - " + method;
			request = _go.AddComponent<StateServiceHTTPRequest>();

			request.method = method;
			if (header != null)
			{
				request.Header = header;
			}
			request.data = xmlData;

			request.CallSuccess += new StateServiceEvent (ResponseSuccess);
			request.CallFailed  += new StateServiceEvent (ResponseFailure);
		}

		public void setListeners(StateServiceEvent successEvent, StateServiceEvent failureEvent, StateServiceEvent signedInEvent, StateServiceEvent notSignedInEvent)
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

			request.startRequest();
		}

		protected virtual void ResponseSuccess(StateServiceEventData eData)
		{
			if(responseSuccessEvent != null)
			{
				responseSuccessEvent(eData);
			}
		}

		protected virtual void ResponseFailure(StateServiceEventData eData)
		{
			if(responseFailureEvent != null)
			{
				responseFailureEvent(eData);
			}
		}

		protected void fireUserIsLoggedIn(StateServiceEventData eData)
		{
			if(userSignedInEvent != null)
			{
				userSignedInEvent(eData);
			}
		}

		protected void fireUserNotLoggedIn(StateServiceEventData eData)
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

		protected static void cacheState(int stage, int difficulty, string xml)
		{
			stateDictionary[stage + "_" + difficulty] = xml;
		}

		public static void clearCache()
		{
			stateDictionary.Clear();
		}

		virtual protected void destroyUnprogressedPart()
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

		public static string ServiceUrl {
			get {
				return ApplicationSettings.Instance.ssURL;
			}
			set {
				ApplicationSettings.Instance.ssURL = value;
			}
		}
	}
}
