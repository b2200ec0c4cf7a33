// A plain stand-in for the game's outside servers, not the real services: the state service (form POST and SOAP),
// the friends service, the code-validation URL and a sign-in page. It keeps everything in memory and computes
// each answer from the requests it got. It shares the game's secrets: the XOR key of ApplicationSettings,
// and the friends key and IV it is given.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Linq;

using LUFAPI.application;
using LUFAPI.net.encryption;

public class StandIn
{
	private HttpListener listener = new HttpListener();
	private string friendsKey;
	private string friendsInitializationVector;
	private string[] validCodes;

	private string user = "";
	private Dictionary<string, string[]> friendsOf = new Dictionary<string, string[]>();
	private Dictionary<string, string> tokens = new Dictionary<string, string>();
	private Dictionary<string, int> balances = new Dictionary<string, int>();
	private Dictionary<string, XElement> states = new Dictionary<string, XElement>();

	public static void Main(string[] args)
	{
		StandIn standIn = new StandIn(int.Parse(args[0]), args.Skip(1).ToArray(),
			Environment.GetEnvironmentVariable("FRIENDS_KEY") ?? ApplicationSettings.FRIENDS_ENCRYPTION_KEY,
			Environment.GetEnvironmentVariable("FRIENDS_IV") ?? ApplicationSettings.FRIENDS_INITIALIZATION_VECTOR);
		Console.WriteLine("Stand-in services on http://127.0.0.1:" + args[0] + "/ (Ctrl+C stops)");
		standIn.serve();
	}

	public StandIn(int port, string[] codes, string key, string initializationVector)
	{
		validCodes = codes;
		friendsKey = key;
		friendsInitializationVector = initializationVector;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
	}

	public void serve()
	{
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string path = context.Request.Url.AbsolutePath;
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			string reply;
			try
			{
				if (path == "/signin")
				{
					user = context.Request.QueryString["user"] ?? "";
					friendsOf[user] = (context.Request.QueryString["friends"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
					reply = "signed in: " + user;
				}
				else if (path == "/hiscore/shared.asmx")
				{
					reply = stateService(body, (context.Request.ContentType ?? "").StartsWith("text/xml"));
				}
				else if (path.StartsWith("/ValidateCode.ashx/"))
				{
					bool valid = validCodes.Contains(path.Substring("/ValidateCode.ashx/".Length));
					reply = ApplicationSettings.XML_HEADER + "<LEGO><ValidationResult>" + valid.ToString().ToLower() + "</ValidationResult></LEGO>";
				}
				else
				{
					NameValueCollection fields = HttpUtility.ParseQueryString(body.Length > 0 ? body : context.Request.Url.Query);
					reply = ApplicationSettings.XML_HEADER + "<string>" + encryptFriends(friendsService(path.Substring(path.LastIndexOf('/') + 1), fields)) + "</string>";
				}
			}
			catch (Exception ex)
			{
				context.Response.StatusCode = 500;
				reply = ex.Message;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	private string stateService(string body, bool isSoap)
	{
		string key = ApplicationSettings.STATESERVICE_XOR_KEY;
		XElement input = isSoap ? XDocument.Parse(body).Descendants().First(e => e.Name.LocalName == "Input") : null;
		string text = isSoap ? input.Value : HttpUtility.ParseQueryString(body)["Input"];
		string result = XOR.encrypt(stateReply(XDocument.Parse(XOR.decrypt(text, key)).Root), key);
		if (!isSoap)
		{
			return ApplicationSettings.XML_HEADER + "<string xmlns=\"http://tempuri.org/\">" + result + "</string>";
		}
		XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
		XName method = input.Parent.Name;
		return new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
			new XElement(soap + "Body", new XElement(method.Namespace + (method.LocalName + "Response"),
				new XElement(method.Namespace + (method.LocalName + "Result"), result))))).ToString();
	}

	private string stateReply(XElement root)
	{
		string method = (string)root.Attribute("method");
		string stage = (string)root.Element("stage");
		string difficulty = (string)root.Element("difficulty");
		if (method == "isuserloggedin")
		{
			return reply(method, new XElement("username", user));
		}
		if (user == "")
		{
			return error("nobody is signed in");
		}
		if (method == "savestate")
		{
			states[stage + "/" + difficulty + "/" + user] = root.Element("data").Elements().First();
			return reply(method, new XElement("stage", stage), new XElement("difficulty", difficulty));
		}
		if (method == "gettoplist")
		{
			string prefix = stage + "/" + difficulty + "/";
			return reply(method, states.Where(s => s.Key.StartsWith(prefix))
				.Select(s => new XElement("entry", new XAttribute("user", s.Key.Substring(prefix.Length)), new XAttribute("score", (int?)s.Value.Attribute("score") ?? 0)))
				.OrderByDescending(e => (int)e.Attribute("score")));
		}
		return error("unknown method " + method);
	}

	private string friendsService(string method, NameValueCollection fields)
	{
		string owner;
		if (method == "token")
		{
			if (user == "")
			{
				return error("nobody is signed in");
			}
			string token = Guid.NewGuid().ToString("N");
			tokens[token] = user;
			return reply(method, new XElement("token", token));
		}
		if (!tokens.TryGetValue(fields["token"] ?? "", out owner))
		{
			return error("unknown token");
		}
		if (method == "gamefriendshiplist")
		{
			return reply(method, new XElement("friends", friendsOf[owner].Select(f => new XElement("friend", f))));
		}
		int balance;
		balances.TryGetValue(owner, out balance);
		if (method == "deposit")
		{
			balance += int.Parse(fields["value"]);
		}
		else if (method == "withdraw")
		{
			if (int.Parse(fields["value"]) > balance)
			{
				return error("balance too low");
			}
			balance -= int.Parse(fields["value"]);
		}
		else if (method != "balance")
		{
			return error("unknown method " + method);
		}
		balances[owner] = balance;
		return reply(method, new XElement("balance", balance));
	}

	private string encryptFriends(string text)
	{
		Aes aes = Aes.Create();
		aes.Key = Encoding.UTF8.GetBytes(friendsKey);
		return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(friendsInitializationVector)));
	}

	private static string reply(string method, params object[] values)
	{
		return new XElement("root", new XAttribute("method", method), new XElement("data", values)).ToString();
	}

	private static string error(string message)
	{
		return new XElement("root", new XAttribute("method", "error"), new XElement("message", message)).ToString();
	}
}
