using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;

using UnityEngine;
using Xunit;

using LUFAPI.application;
using LUFAPI.events;
using LUFAPI.net.friends;
using LUFAPI.net.request;
using LUFAPI.net.request._base;
using LUFAPI.net.stateservice;

// Each job of shared/SCOPE.md through the request classes, against the stand-in services on a free loopback port.
public class JobTests
{
	private static string baseUrl = startStandIn();

	private static string startStandIn()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		StandIn standIn = new StandIn(port, new string[] { "GOOD" }, "0123456789abcdef", "fedcba9876543210");
		new Thread(standIn.serve) { IsBackground = true }.Start();

		string url = "http://127.0.0.1:" + port;
		ApplicationSettings settings = ApplicationSettings.Instance;
		settings.friendsEncryptionKey = "0123456789abcdef";
		settings.friendsInitializationVector = "fedcba9876543210";
		settings.codeValidationURL = url + "/ValidateCode.ashx/";
		settings.tokenUrl = url + "/CurrencyService.ashx/token";
		settings.balanceUrl = url + "/CurrencyService.ashx/balance";
		settings.depositUrl = url + "/CurrencyService.ashx/deposit";
		settings.withdrawUrl = url + "/CurrencyService.ashx/withdraw";
		settings.friendshipUrl = url + "/FriendshipService.ashx/gamefriendshiplist";
		return url;
	}

	public JobTests()
	{
		StateService.ServiceURL = baseUrl + "/hiscore/shared.asmx?op=SharedInfo";
		AStateServiceRequest.IsSignedIn = false;
	}

	private static void signIn(string user, string friends = "")
	{
		new WWW(baseUrl + "/signin?user=" + user + "&friends=" + friends);
	}

	private static XmlDocument xml(string text)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(text);
		return document;
	}

	private class CacheReader : AStateServiceRequest
	{
		public static Dictionary<string, string> Cache
		{
			get{return stateDictionary;}
		}
	}

	[Fact]
	public void isUserSignedInReadsTheSignedInUser()
	{
		signIn("alice");
		bool signedIn = false;
		IsUserSignedIn request = new IsUserSignedIn();
		request.setListeners(null, null, e => signedIn = true, null);
		request.execute();
		Assert.True(signedIn);
		Assert.True(StateService.IsSignedIn);
		Assert.Equal("alice", StateService.Username);
	}

	[Fact]
	public void isUserSignedInWhenSignedInAsksNoService()
	{
		AStateServiceRequest.IsSignedIn = true;
		StateService.ServiceURL = "";
		bool signedIn = false, failed = false;
		IsUserSignedIn request = new IsUserSignedIn();
		request.setListeners(null, e => failed = true, e => signedIn = true, null);
		request.execute();
		Assert.True(signedIn);
		Assert.False(failed);
	}

	[Fact]
	public void emptyServiceUrlEndsInFailure()
	{
		StateService.ServiceURL = "";
		StateServiceEventData failure = null;
		IsUserSignedIn request = new IsUserSignedIn();
		request.setListeners(null, e => failure = e, null, null);
		request.execute();
		Assert.Equal("Url is empty", failure.ErrorText);
	}

	[Fact]
	public void saveStateIsCachedUntilClearCache()
	{
		signIn("alice");
		StateServiceEventData reply = null;
		SaveState request = new SaveState(xml("<state score=\"5\"/>"), 3, 1);
		request.setListeners(e => reply = e, null, null, null);
		request.execute();
		Assert.Equal("", reply.ErrorText);
		Assert.Equal("3", reply.getVal("stage"));
		Assert.Contains("score=\"5\"", CacheReader.Cache["3_1"]);
		StateService.clearCache();
		Assert.Empty(CacheReader.Cache);
	}

	[Fact]
	public void toplistGivesSavedScoresHighestFirst()
	{
		signIn("alice");
		new SaveState(xml("<state score=\"5\"/>"), 2, 2).execute();
		signIn("bob");
		new SaveState(xml("<state score=\"9\"/>"), 2, 2).execute();
		GetToplist request = new GetToplist(2, 2);
		request.execute();
		Assert.Equal(new string[] { "bob 9", "alice 5" }, request.Scores.Select(s => s.User + " " + s.Value));
	}

	[Fact]
	public void soapRequestReadsTheStateService()
	{
		signIn("carol");
		StateServiceEventData reply = null;
		StateServiceSOAPRequest request = new GameObject().AddComponent<StateServiceSOAPRequest>();
		request.method = "isuserloggedin";
		request.CallSuccess += e => reply = e;
		request.startRequest();
		Assert.Equal("carol", reply.getVal("username"));

		StateServiceEventData failure = null;
		request.CallFailed += e => failure = e;
		reply = null;
		StateService.ServiceURL = "http://127.0.0.1:1/";
		request.startRequest();
		Assert.Null(reply);
		Assert.NotEmpty(failure.ErrorText);
	}

	[Fact]
	public void soapReplyWithoutResultGivesEmpty()
	{
		Assert.Equal("", new SOAPEnvelope("SharedInfo", "http://tempuri.org/").getResult("<Envelope/>"));
	}

	[Fact]
	public void urlRequestReadsCodeValidation()
	{
		StateServiceEventData reply = null;
		UnityUrlRequest request = new GameObject().AddComponent<UnityUrlRequest>();
		request.IsEncrypted = false;
		request.CallSuccess += e => reply = e;
		request.startRequest(ApplicationSettings.CODE_VALIDATION_URL + "GOOD");
		Assert.Equal("true", reply.getVal("ValidationResult"));

		StateServiceEventData failure = null;
		request.CallFailed += e => failure = e;
		reply = null;
		request.startRequest("http://127.0.0.1:1/");
		Assert.Null(reply);
		Assert.NotEmpty(failure.ErrorText);
	}

	[Theory]
	[InlineData("", "Response was empty")]
	[InlineData("<root method=\"error\"><message>broken</message></root>", "broken")]
	[InlineData("<other/>", "Node was NULL")]
	[InlineData("<root/>", "No Response attribute METHOD found")]
	public void faultyRepliesGiveErrorText(string reply, string errorText)
	{
		Assert.Contains(errorText, new StateServiceEventData("", reply, false).ErrorText);
	}

	[Fact]
	public void getTokenIssuesAToken()
	{
		signIn("dave");
		GetToken request = new GetToken();
		request.execute();
		Assert.NotEmpty((string)request.data);
	}

	[Fact]
	public void getBalanceReadsTheBalance()
	{
		signIn("erin");
		new DepositCurrency(3).execute();
		GetBalance request = new GetBalance();
		request.execute();
		Assert.Equal(3, request.value);
	}

	[Fact]
	public void depositGivesTheNewBalance()
	{
		signIn("frank");
		FriendsEventData reply = null;
		DepositCurrency request = new DepositCurrency(7);
		request.setListeners(e => reply = e, null, null, null);
		request.execute();
		Assert.Equal("7", reply.getVal("balance"));
	}

	[Fact]
	public void withdrawBeyondTheBalanceIsRefused()
	{
		signIn("gina");
		new DepositCurrency(10).execute();
		FriendsEventData reply = null;
		WithdrawCurrency request = new WithdrawCurrency(4);
		request.setListeners(e => reply = e, null, null, null);
		request.execute();
		Assert.Equal("6", reply.getVal("balance"));

		request = new WithdrawCurrency(100);
		request.setListeners(e => reply = e, null, null, null);
		request.execute();
		Assert.Equal("balance too low", reply.ErrorText);
	}

	[Fact]
	public void friendshipListGivesTheFriends()
	{
		signIn("hank", "ida,jo");
		GetFriendshipList request = new GetFriendshipList();
		request.execute();
		Assert.Equal(new string[] { "<friend>ida</friend>", "<friend>jo</friend>" }, request.friends);
	}
}
