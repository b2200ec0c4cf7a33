/*
 * Sends one state-service call as a SOAP request. startRequest builds a small XML document with
 * the method as an attribute of the root, one element per Header entry and an optional data block.
 * It XOR-encrypts that document into the Input parameter alongside GameId, wraps both in a
 * SOAPEnvelope and hands off to the base request. raiseSuccess decrypts the response text with the
 * same key before passing it on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using LUFAPI.application;
using UnityEngine;
using LUFAPI.net.encryption;
using LUFAPI.net.request._base;

namespace LUFAPI.net.request
{
	
	public class StateServiceSOAPRequest : UnityUrlRequest
	{
		protected Dictionary<string,string> header;
		public Dictionary<string,string> Header {
			get {
				if (header == null)
					header = new Dictionary<string,string>();
				return header;
			}
			set {
				this.header = value;
			}
		}
		public string method;
		public XmlDocument data;

		public override void startRequest()
		{
			Url = ApplicationSettings.STATESERVICE_URL;

			// Building xml string
			string inputXML = ApplicationSettings.XML_HEADER + "<" + ApplicationSettings.XML_ROOTNAME + " method=\"" + method + "\">" + Environment.NewLine;
			// Example: method "load" and Header {user: u1} give root element <root method="load">,
			// then <user>u1</user>, then </root>, each line ended by Environment.NewLine.
			foreach (string key in Header.Keys) {
				inputXML += "<" + key + ">" + Header [key] + "</" + key + ">" + Environment.NewLine;
			}
			// Without data, the document holds only the header elements; with it, the whole data
			// document is nested inside a data element.
			if (data != null) {
				inputXML += "<data>" + Environment.NewLine;
				inputXML += data.OuterXml + Environment.NewLine;
				inputXML += "</data>" + Environment.NewLine;
			}
			inputXML += "</" + ApplicationSettings.XML_ROOTNAME + ">";
			if (ApplicationSettings.DO_DEBUG) {
				Debug.Log("input");
			}
			if (ApplicationSettings.DO_DEBUG) {
				Debug.Log(inputXML);
			}

			// A new dictionary on each call, so parameters from an earlier start on the same
			// object are discarded.
			UrlParams = new Dictionary<string, string>();
			UrlParams.Add ("Input", XOR.encrypt (inputXML, ApplicationSettings.STATESERVICE_XOR_KEY));
			UrlParams.Add ("GameId", ApplicationSettings.STATESERVICE_GAME_ID);
			this.IsSoapService = true;
			SOAPEnvelope envelope = new SOAPEnvelope (ApplicationSettings.STATESERVICE_SOAP_METHOD, ApplicationSettings.STATESERVICE_SOAP_METHOD_XMLNS);
			envelope.addHeader ("Host", ApplicationSettings.STATESERVICE_SOAP_HOST);
			envelope.addHeader ("SOAPAction", ApplicationSettings.STATESERVICE_SOAP_ACTION);
			envelope.SendParams =UrlParams;
			// The envelope holds the same UrlParams dictionary and is assigned before
			// base.startRequest runs.
			SOAPEnvelope = envelope;
			
			base.startRequest();
			
			
		}

		protected override void raiseSuccess(string text)
		{
			text = XOR.decrypt(text, ApplicationSettings.STATESERVICE_XOR_KEY);
			base.raiseSuccess(text);
		}

	}



}
