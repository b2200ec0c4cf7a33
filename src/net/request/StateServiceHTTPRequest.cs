/*
 * Sends a request to the state service. startRequest wraps the method name, header entries and
 * optional data document in an XML envelope, then hands it to an XOR coroutine for encryption. The
 * callback posts the encrypted text as form fields through the base class. Replies are decrypted
 * with the same key before the base class parses them into event data, and a decryption error
 * becomes a failure event rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

using LUFAPI.events;
using LUFAPI.application;
using LUFAPI.net.encryption;
using LUFAPI.connections;
using LUFAPI.net.request;


namespace LUFAPI.net.request
{	
	public class StateServiceHTTPRequest : UnityUrlRequest
	{
		public string 					method;
		protected Dictionary<string, string> header;
		public XmlDocument 				data;
		private string 					inputContent = "";

		public StateServiceHTTPRequest (){}
		
		public override void startRequest ()
		{			
			// Overwrites any Url set earlier, so this request always targets the configured
			// service address.
			Url = ApplicationSettings.STATESERVICE_URL;
			
			
			//START BUILDING CONTENT
			inputContent = ApplicationSettings.XML_HEADER + "<" + ApplicationSettings.XML_ROOTNAME + " method=\"" + method + "\">" + Environment.NewLine;
			
			
			// Keys and values are joined in without escaping, so they must already be valid
			// element names and content; for example, a stage of 3 adds <stage>3</stage>.
			foreach(string key in Header.Keys)
			{
				inputContent = inputContent + "<" + key + ">" + Header [key] + "</" + key + ">" + Environment.NewLine;
			}
			
			if(data != null)
			{
				inputContent = inputContent + "<data>" + Environment.NewLine;			
				inputContent = inputContent + data.OuterXml + Environment.NewLine;
				inputContent = inputContent + "</data>" + Environment.NewLine;
			}
			inputContent = inputContent + "</" + ApplicationSettings.XML_ROOTNAME + ">";

			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log(" +_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_");
			}
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log(" +_+_ BEFORE encryption - "  +  Time.realtimeSinceStartup);
			}
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log(" +_+_ length : "  + inputContent.Length);
			}
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log(" +_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_");
			}			

			//CALL ENCRYPTOR WITH A RETURN FUNCTION BUT COROUTINE
			XORCoroutine.Instance.encrypt (
				inputContent
				, ApplicationSettings.STATESERVICE_XOR_KEY
				, new XORCoroutine.ReturnFunction(onCompleteRequest)
				);
		}

		/// <summary>
		/// Runs when encryption completes, so the network call starts only after it. The new
		/// dictionary discards any parameters set earlier.
		/// </summary>
		private void onCompleteRequest (string eString)
		{	
			// INPUT
			UrlParams = new Dictionary<string, string>();
			UrlParams.Add("Input", eString);
			UrlParams.Add("GameId", ApplicationSettings.STATESERVICE_GAME_ID);

			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log(" +_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_");
			}
			if (ApplicationSettings.DO_DEBUG) 
			{
				Debug.Log (" +_+_ AFTER encryption - "  + Time.realtimeSinceStartup);
			}
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log(" +_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_+_");
			}
			// Set to false so that the base class posts the form instead of a SOAP envelope.
			IsSoapService 	= false;

			base.startRequest ();
		}

		protected override void raiseSuccess (string text)
		{		
			if (ApplicationSettings.DO_DEBUG)
			{
				Debug.Log ("Decrypting [" + text + "] ... ");
			}			
			Exception exception = null;
			string response = "";
			try
			{
				// Any exception from decryption is held and reported as an error, with the raw
				// reply text kept in the message.
				response = XOR.decrypt(text, ApplicationSettings.STATESERVICE_XOR_KEY);
			}
			catch(Exception ex)
			{
				exception = ex;
			}			
			if(exception == null)
			{
				if (ApplicationSettings.DO_DEBUG)
				{
					Debug.Log ("... decryption result [" + response + "]");
				}
				base.raiseSuccess (response);
			}
			else
			{
				//raise an UNECRYPTED error
				base.raiseError (exception.Message + " While attempting to decrypt [" + text + "].");
			}
		}
		#region Public / Protected Access
		public Dictionary<string, string> Header
		{
			get
			{
				if(header == null)
				{
					header = new Dictionary<string, string>();
				}
				return header;
			}
			set{header = value;}
		}
		#endregion
	}
}
