/*
 * Wraps one service reply as event data. The constructor parses the reply XML and flattens it into
 * a string dictionary. It records a missing node as text in ErrorText rather than throwing.
 * Parsing first looks for the configured root element; if there is none, it looks for a fallback
 * root that holds a ValidationResult node. Under the configured root, an error method copies the
 * first child's text into ErrorText. Otherwise each child of a data element, or of the root when
 * there is no data element, becomes a key whose value is that child's inner XML, read later
 * through getVal or getValAsInt.
 */
using System.IO;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

using LUFAPI.application;
using LUFAPI.net.request;

namespace LUFAPI.events
{
	public class StateServiceEventData : IEventData
	{
		public string 		_errorText			= "";
		public string 		_responseText		= "";

		private Dictionary<string, string>
							data;
		private XmlDocument xmlDoc;
		private XmlNode		rootNode;
		private XmlNode		dataNode;

		/// <summary>
		/// Stores both texts without parsing them, so Data stays empty and the XML properties stay
		/// null.
		/// </summary>
		public StateServiceEventData (string errorText, string responseText)
		{
			ErrorText = errorText; ResponseText = responseText;
		}

		public StateServiceEventData (string errorText, string responseText, bool isSoap)
		{
			ErrorText 		= errorText;
			ResponseText 	= responseText;

			if(!isSoap)
			{
				StringReader stringReader 	= new StringReader(responseText);
				ResponseText				= stringReader.ReadToEnd();
				stringReader.Close();
			}

			if (ErrorText.Length>0 && ApplicationSettings.DO_DEBUG)
			{
				Debug.LogError ("...ERROR TEXT ["+ErrorText+"]");
			}

			// An empty reply ends parsing early. The generic message is set only when no error was
			// passed in, so an error from the transport layer is kept as it is.
			if (ResponseText.Length == 0)
			{
				if (ErrorText.Length == 0)
				{
					ErrorText = "Response was empty";
				}
				return;
			}

			xmlDoc = new XmlDocument ();
			// LoadXml throws on text that is not well-formed XML, and nothing here catches it, so
			// the exception reaches whoever constructed this object.
			xmlDoc.LoadXml (ResponseText);

			// The leading // searches the whole document, so the root need not be the document
			// element.
			rootNode = xmlDoc.SelectSingleNode ("//" + ApplicationSettings.XML_ROOTNAME);
			if (rootNode == null) 
			{
				rootNode = xmlDoc.SelectSingleNode ("//LEGO");
				if(rootNode == null)
				{
					ErrorText = "LUFAPI-StateEventData(), Root + LEGO Node was NULL - " + ErrorText;
					return;
				}
				else
				{
					dataNode  = rootNode.SelectSingleNode("//ValidationResult");
					if(dataNode == null)
					{
						ErrorText = "LUFAPI-StateEventData(), LEGO Node found, but ValidationResult was NULL - " + ErrorText;		                   
						return;
					}
					else
					{
						setVal("ValidationResult", dataNode.InnerText);
					}
				}				

			} 
			else 
			{
				//lets check this, to see if there is an error message
				XmlAttribute attribute = rootNode.Attributes ["method"];
				if (attribute == null) 
				{
					ErrorText = "LUFAPI-StateEventData(), No Response attribute METHOD found - " + ErrorText;
					return;
				}
				
				// An error reply carries its message in the root's first child, and that message
				// replaces any error text already set.
				if (attribute.Value == "error")
				{
					ErrorText = rootNode.FirstChild.InnerText;
					return;
				}
				
				dataNode = rootNode.SelectSingleNode("//data");
				
				XmlNodeList nodes;
				
				if(dataNode == null)
				{
					nodes = rootNode.ChildNodes;
				}
				else
				{
					nodes = dataNode.ChildNodes;
				}
				
				foreach(XmlNode node in nodes)
				{	
					if (ApplicationSettings.DO_DEBUG)
					{
						Debug.Log (node.Name);
					}
					
					if (ApplicationSettings.DO_DEBUG)
					{
						Debug.Log (node.InnerXml);
					}
					
					// A repeated child name overwrites the earlier entry through setVal, so only
					// the last value for that name is kept.
					setVal(node.Name, node.InnerXml);
				}
			}
		}
	
		public void setVal (string key, string obj)
		{	
			if (Data.ContainsKey (key))
			{
				Data [key] = obj;
			} 
			else 
			{
				Data.Add (key, obj);
			}
		}

		public string getVal(string key)
		{
			if (!Data.ContainsKey (key))
			{
				return "";	
			}

			return Data [key];
		}

		/// <summary>
		/// A missing key gives 0, but a present value that is not an integer makes int.Parse throw.
		/// </summary>
		public int getValAsInt(string key)
		{
			if (!Data.ContainsKey (key))
			{
				return 0;	
			}			
			return int.Parse (Data [key]);
		}

		public Dictionary<string, string> Data
		{
			get{
				if(data == null)
				{
					data = new Dictionary<string, string>();
				}
				return data;
			}
			set{
				data = value;
			}
		}

		public XmlDocument XmlData
		{
			get{return xmlDoc;}
		}

		public XmlNode RootNode 
		{
			get{return rootNode;}
		}
		
		public XmlNode DataNode
		{
			get{return dataNode;}
		}

		public string ErrorText
		{
			get{return _errorText;}
			set{_errorText = value;}
		}

		public string ResponseText
		{
			get{return _responseText;}
			set{_responseText = value;}
		}
	}
}
