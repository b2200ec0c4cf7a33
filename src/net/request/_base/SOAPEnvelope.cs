/*
 * Builds a SOAP 1.1 request body with its HTTP header table, and extracts the result from a SOAP
 * response. The constructor stores the method name and namespace and adds a Content-Type header;
 * callers then add more headers and fill SendParams. ToString wraps each SendParams entry as a
 * child element of the method element inside soap:Body, and getBytes returns its UTF-8 bytes. The
 * Headers getter recomputes Content-Length from those bytes on every read. getResult parses a
 * response and returns the inner XML of the Result element for the method.
 */
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System;
using LUFAPI.application;
using System.Xml;
using UnityEngine;

namespace LUFAPI.net.request._base
{
	public class SOAPEnvelope
	{

		public SOAPEnvelope(string _soapMethod, string _soapMethodXmlns)
		{
			SOAPMethod = _soapMethod;
			SOAPMethodXmlns = _soapMethodXmlns;

			// This goes through Headers, which already computes Content-Length from an envelope
			// that has no parameters yet; later reads refresh the value.
			addHeader("Content-Type", "text/xml; charset=utf-8;");


		}

		public void addHeader(string name, string value)
		{
			if (Headers.ContainsKey(name))
			{
				Headers[name] = value;
			}
			else
			{
				Headers.Add(name, value);
			}
		}

		/// <summary>
		/// For method SharedInfo with params {Input: a, GameId: g}, the body holds the opening
		/// SharedInfo element with its xmlns, then &lt;Input&gt;a&lt;/Input&gt; and
		/// &lt;GameId&gt;g&lt;/GameId&gt; each on its own line, then &lt;/SharedInfo&gt;.
		/// </summary>
		public override string ToString()
		{
			string envelopeStart = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + "<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" >" + Environment.NewLine + "<soap:Body>" + Environment.NewLine;
			string envelopeEnd = "</soap:Body>" + Environment.NewLine + "</soap:Envelope>";


			StringBuilder sb = new StringBuilder();

			sb.Append(envelopeStart);
			sb.Append(Tag(soapMethod, "xmlns", soapMethodXmlns) + Environment.NewLine);

			foreach (string key in SendParams.Keys)
			{
				sb.Append(TagElement(key, SendParams[key]) + Environment.NewLine);
			}
			sb.Append(TagEnd(soapMethod) + Environment.NewLine);

			sb.Append(envelopeEnd);

			return sb.ToString();
		}

		/// <summary>
		/// Content-Length is taken from this array's length, so it counts UTF-8 bytes rather than
		/// characters.
		/// </summary>
		public byte[] getBytes()
		{
			return Encoding.UTF8.GetBytes(ToString());
		}

		/// <summary>
		/// Any parse or XPath failure is rethrown as a plain Exception whose message starts with
		/// "Invalid SOAP response: ", and a missing result element gives an empty string.
		/// </summary>
		public string getResult(string soapResponse)
		{
			string r = "";
			try
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver set, the parser does not fetch external resources such as DTDs
				// that the response refers to.
				doc.XmlResolver = null;
				doc.LoadXml(soapResponse);
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
				nsmgr.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
				nsmgr.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
				nsmgr.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
				// The si prefix is bound to the configured state-service namespace, not to this
				// object's SOAPMethodXmlns.
				nsmgr.AddNamespace("si", ApplicationSettings.STATESERVICE_SOAP_METHOD_XMLNS);

				// For SOAPMethod SharedInfo this gives
				// /soap:Envelope/soap:Body/si:SharedInfoResponse/si:SharedInfoResult.
				string searchString = "/soap:Envelope/soap:Body/si:" + SOAPMethod + "Response/si:" + SOAPMethod + "Result";
				XmlNode n = doc.SelectSingleNode(searchString, nsmgr);
				r = (n == null) ? "" : n.InnerXml;


			}
			catch (Exception ex)
			{
				throw new Exception("Invalid SOAP response: " + ex.Message);
			}
			return r;
		}

		#region Helpers

		private string Tag(string element)
		{
			return "<" + element + ">";
		}

		private string Tag(string element, string attName, string attVal)
		{
			return "<" + element + " " + attName + "=\"" + attVal + "\">";
		}

		private string TagEnd(string element)
		{
			return "</" + element + ">";
		}

		private string TagElement(string element, string value)
		{
			return Tag(element) + value + TagEnd(element);
		}
		#endregion

		#region getter/setter

		string soapMethod = "";
		public string SOAPMethod
		{
			get { return soapMethod; }
			set { soapMethod = value; }
		}

		string soapMethodXmlns = "";
		public string SOAPMethodXmlns
		{
			get { return soapMethodXmlns; }
			set { soapMethodXmlns = value; }
		}



		Hashtable headers;
		public Hashtable Headers
		{
			get
			{
				if (headers == null)
				{
					headers = new Hashtable();
				}
				// This is recomputed on every get, so reading Headers after SendParams changes
				// gives the current length; each read also builds the whole envelope string.
				headers["Content-Length"] = getBytes().Length + "";
				return headers;
			}
			set { headers = value; }
		}

		Dictionary<string, string> sendParams;
		public Dictionary<string, string> SendParams
		{
			get
			{
				if (sendParams == null)
				{
					sendParams = new Dictionary<string, string>();
				}

				return sendParams;
			}
			set { sendParams = value; }
		}
		#endregion
	}
}
