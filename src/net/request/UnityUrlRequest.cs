/*
 * Performs one HTTP call as a Unity component, running a coroutine around Unity's WWW class. It
 * reports the outcome through the CallSuccess and CallFailed events as StateServiceEventData.
 * startRequest clears the previous texts, checks the URL, and chooses between a plain or form load
 * and a SOAP load that posts the envelope bytes with its headers. Subclasses hook in by overriding
 * startRequest, raiseSuccess and raiseError, and only the last two fire the events.
 */
using System;
using UnityEngine;
using LUFAPI.net.request._base;
using LUFAPI.events;
using LUFAPI.application;
using System.Collections;
using System.Collections.Generic;

namespace LUFAPI.net.request
{
	public class UnityUrlRequest : MonoBehaviour, IUrlRequest
	{
		public event StateServiceEvent 	CallSuccess;
		public event StateServiceEvent 	CallFailed;

		private string					url;
		private string					responseText;
		private string					errorText;
		private WWW 					currentDownload;
		Dictionary<string, string> 		urlParams;
		private bool					isSoapService = false;
		private SOAPEnvelope			soapEnvelope;
		private bool					isEncrypted = true;

		public UnityUrlRequest() 
		{

		}
		
		void Start()
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log("UnityUrlRequest Starting... " + Time.realtimeSinceStartup);
			}
		}
		
		public virtual void startRequest (string _url)
		{		
			Url = _url;
			startRequest ();
		}
		
		public virtual void startRequest ()
		{
      		ResponseText = "";
      		ErrorText = "";
      
      		if (ApplicationSettings.DO_DEBUG)
      		{
      			Debug.Log("startRequest: " + url + " -  "  +  Time.realtimeSinceStartup);
      		}

      		// A null or empty URL fails at once without starting a coroutine.
      		if (Url == null || Url.Length == 0) { raiseError("Url is empty"); return; }
     
      		// The coroutine is started by name, so renaming either method breaks this call without
      		// a compile error.
      		StartCoroutine((IsSoapService)? "LoadFromSoapURL" : "LoadFromURL");
		}

		IEnumerator LoadFromURL()
		{
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log("LoadFromURL2 " + url + " -  "  +  Time.realtimeSinceStartup);
			} 		

  			try
			{
  				if (ApplicationSettings.DO_DEBUG)
  				{
  					Debug.Log("LoadFromURL PRE WWW create " + Time.realtimeSinceStartup);
  				}
				// With no parameters WWW issues a GET; any parameter switches the call to a form
				// POST.
				if(UrlParams.Count == 0)
  				{
  					currentDownload = new WWW(Url);
  				}
  				else
  				{
  					WWWForm wwwForm = new WWWForm();
  					foreach (KeyValuePair<string, string> item in UrlParams)
  					{
  						wwwForm.AddField(item.Key, item.Value);
  					}  					
  					currentDownload = new WWW(Url, wwwForm);
  				}
  				if (ApplicationSettings.DO_DEBUG)
  				{
  					Debug.Log("LoadFromURL POST WWW create " + Time.realtimeSinceStartup);
  				}

  				currentDownload.threadPriority = ThreadPriority.Low;
  			}
  			catch (Exception ex)
  			{
  				raiseError(ex.Message + " While creating URL/WWWForm.");
	  		}
			
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log("LoadFromURL PRE YIELD " + Time.realtimeSinceStartup);
			}

			//frame wait
  			yield return currentDownload ;

			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log("LoadFromURL POST YIELD " + Time.realtimeSinceStartup);
			}

			
			try
  			{
  				string tmpstr = currentDownload.text;


                // Remove xml-version header
                if (currentDownload.text.IndexOf("?>") != -1)
                {
                    tmpstr = tmpstr.Remove(0, currentDownload.text.IndexOf("?>")+2);

		    if (isEncrypted)
		    {
                    	// Keeps the text between the first > and the next <. For <r>abc</r>,
                    	// startIndex is 3, the length is 6 - 3 = 3, and the result is abc. With no
                    	// later <, IndexOf returns -1, the length goes negative and Substring
                    	// throws, which the catch below turns into an error.
                    	int startIndex = tmpstr.IndexOf(">") + 1;
                    	int endIndex = tmpstr.IndexOf("<", startIndex) - startIndex;

                    	tmpstr = tmpstr.Substring(startIndex, endIndex);
		    }
                }

				// A transport error takes priority, and the trimmed text is ignored in that case.
				if (!string.IsNullOrEmpty(currentDownload.error))
				{
					raiseError(currentDownload.error);
				}
				else if (currentDownload.isDone)
  				{
  					raiseSuccess(tmpstr);
  				}
  				else
  				{
  					raiseError("not done");
  				}
  			}
  			catch (Exception ex)
  			{
  				raiseError (ex.Message);
  			}
		}
		
		IEnumerator LoadFromSoapURL()
		{
  			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log("LoadFromSoapURL " + url);
			}	
			
  			try
  			{
		        if (SOAPEnvelope == null) { raiseError("Trying to call SOAP webservice with a NULL SOAPEnvelope"); }
  				else
  				{
  					currentDownload = new WWW(Url, SOAPEnvelope.getBytes(), SOAPEnvelope.Headers);
  					currentDownload.threadPriority = ThreadPriority.Low;
  				}
  			}
  			catch (Exception ex)
  			{
	  			raiseError(ex.Message);
  			}
			
			//frame wait
  			yield return currentDownload ;

			try
  			{
				if (!string.IsNullOrEmpty(currentDownload.error))
				{
					raiseError(currentDownload.error);
				}
				else if (currentDownload.isDone)
  				{
  					// The reply bytes are decoded as UTF-8 and passed to the envelope's getResult,
  					// whose return value is reported as the response.
  					raiseSuccess(soapEnvelope.getResult(System.Text.Encoding.UTF8.GetString(currentDownload.bytes)));
  				}
  				else
  				{
  					raiseError("not done");
  				}
  			}
  			catch (Exception ex)
  			{
  				raiseError (ex.Message);
  			}
		}
		
		/// <summary>
		/// Failure data carries an empty response, so StateServiceEventData stops parsing at once
		/// and keeps msg as its error.
		/// </summary>
		protected virtual void raiseError(string msg)
		{
			ErrorText = msg;
			if (CallFailed != null)
			{
				CallFailed(new StateServiceEventData(ErrorText, "", IsSoapService));
			}
		}

		/// <summary>
		/// The event data is built here, so a reply that is not well-formed XML throws out of this
		/// call into the coroutine's catch, which then raises an error instead.
		/// </summary>
		protected virtual void raiseSuccess(string text)
		{
			ResponseText = text;
			if (CallSuccess != null)
			{
				CallSuccess(new StateServiceEventData("", ResponseText, IsSoapService));
			}
		}

		public bool IsSoapService
		{
			get{return isSoapService;}
			set{isSoapService = value;}
		}

		public SOAPEnvelope SOAPEnvelope
		{
			get{return soapEnvelope;}
			set{soapEnvelope = value;}
		}

		public string Url
		{
			get{return url;}
			set{url = value;}
		}

		public bool IsEncrypted
		{
			get {return isEncrypted;}
			set {isEncrypted = value;}
		}

		public Dictionary<string, string> UrlParams
		{
			get
			{
				if(urlParams == null)
				{
					urlParams = new Dictionary<string, string>();
				}
				return urlParams;
			}
			set{urlParams = value;}
		}

		/// <summary>
		/// Reports 0 before any download exists; after that it reports WWW's progress, from 0 to 1.
		/// </summary>
		public float Progress
		{
			get
			{
				if(currentDownload != null)
				{
					return currentDownload.progress;
				}
				else
				{
					return 0;
				}
			}
		}
		
		public string ResponseText
		{
			get{return responseText;}
			set{responseText = value;}
		}
		
		public string ErrorText
		{
			get{return errorText;}
			set{errorText = value;}
		}
	}
}
