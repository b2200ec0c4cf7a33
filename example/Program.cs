// The game's part: points the settings at BASEURL, runs the request that COMMAND names and prints what its listeners receive.
using System;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

using LUFAPI.application;
using LUFAPI.events;
using LUFAPI.net.friends;
using LUFAPI.net.request;
using LUFAPI.net.stateservice;

public class Program
{
	public static void Main(string[] args)
	{
		string baseUrl = args[0].TrimEnd('/');
		ApplicationSettings settings = ApplicationSettings.Instance;
		StateService.ServiceURL = baseUrl + new Uri(StateService.ServiceURL).PathAndQuery;
		settings.codeValidationURL = baseUrl + new Uri(settings.codeValidationURL).PathAndQuery;
		settings.tokenUrl = baseUrl + new Uri(settings.tokenUrl).PathAndQuery;
		settings.balanceUrl = baseUrl + new Uri(settings.balanceUrl).PathAndQuery;
		settings.depositUrl = baseUrl + new Uri(settings.depositUrl).PathAndQuery;
		settings.withdrawUrl = baseUrl + new Uri(settings.withdrawUrl).PathAndQuery;
		settings.friendshipUrl = baseUrl + new Uri(settings.friendshipUrl).PathAndQuery;
		settings.friendsEncryptionKey = Environment.GetEnvironmentVariable("FRIENDS_KEY") ?? settings.friendsEncryptionKey;
		settings.friendsInitializationVector = Environment.GetEnvironmentVariable("FRIENDS_IV") ?? settings.friendsInitializationVector;

		switch (args[1])
		{
			case "signedin":
				IsUserSignedIn signedIn = new IsUserSignedIn();
				signedIn.setListeners(print, failed, e => Console.WriteLine("signed in: " + StateService.Username), e => Console.WriteLine("not signed in"));
				signedIn.execute();
				break;
			case "savestate":
				XmlDocument state = new XmlDocument();
				state.LoadXml(args[4]);
				SaveState saveState = new SaveState(state, int.Parse(args[2]), int.Parse(args[3]));
				saveState.setListeners(print, failed, null, null);
				saveState.execute();
				break;
			case "toplist":
				GetToplist toplist = new GetToplist(int.Parse(args[2]), int.Parse(args[3]));
				toplist.setListeners(e => { printError(e); foreach (Score score in toplist.Scores) Console.WriteLine(score.User + " " + score.Value); }, failed, null, null);
				toplist.execute();
				break;
			case "soap":
				StateServiceSOAPRequest soap = new GameObject().AddComponent<StateServiceSOAPRequest>();
				soap.method = args[2];
				if (args.Length > 4)
				{
					soap.Header = new Dictionary<string, string> { { "stage", args[3] }, { "difficulty", args[4] } };
				}
				soap.CallSuccess += e => { printError(e); Console.WriteLine(e.ResponseText); };
				soap.CallFailed += failed;
				soap.startRequest();
				break;
			case "token":
				GetToken token = new GetToken();
				token.setListeners(print, failed, null, null);
				token.execute();
				break;
			case "balance":
				GetBalance balance = new GetBalance();
				balance.setListeners(e => { printError(e); Console.WriteLine("value: " + balance.value); }, failed, null, null);
				balance.execute();
				break;
			case "deposit":
				DepositCurrency deposit = new DepositCurrency(int.Parse(args[2]));
				deposit.setListeners(print, failed, null, null);
				deposit.execute();
				break;
			case "withdraw":
				WithdrawCurrency withdraw = new WithdrawCurrency(int.Parse(args[2]));
				withdraw.setListeners(print, failed, null, null);
				withdraw.execute();
				break;
			case "friends":
				GetFriendshipList friends = new GetFriendshipList();
				friends.setListeners(e => { printError(e); Console.WriteLine("friends: " + string.Join(" ", friends.friends)); }, failed, null, null);
				friends.execute();
				break;
			case "url":
				UnityUrlRequest url = new GameObject().AddComponent<UnityUrlRequest>();
				url.IsEncrypted = false;
				url.CallSuccess += print;
				url.CallFailed += failed;
				url.startRequest(args[2]);
				break;
		}
	}

	private static void printError(StateServiceEventData eData)
	{
		if (eData.ErrorText != "")
		{
			Console.WriteLine("error: " + eData.ErrorText);
		}
	}

	private static void print(StateServiceEventData eData)
	{
		printError(eData);
		foreach (KeyValuePair<string, string> item in eData.Data)
		{
			Console.WriteLine(item.Key + ": " + item.Value);
		}
	}

	private static void failed(StateServiceEventData eData)
	{
		Console.WriteLine("failed: " + eData.ErrorText);
	}
}
