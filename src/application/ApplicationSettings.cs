/*
 * Holds connection and encryption settings for the state service and the friends and currency
 * service. Static fields such as the XML header, the root name, the debug switch, the XOR key and
 * the encryption flag are read directly. Per-game values live as instance fields on one lazily
 * created shared object. Each static uppercase property reads its matching field from Instance at
 * call time, so a change to a field on Instance shows up for every later caller.
 */
using LUFAPI.net.encryption;

namespace LUFAPI.application
{
	public class ApplicationSettings
	{
		public static string XML_HEADER = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
		public static string XML_ROOTNAME = "root";
		/// <summary>
		/// Read by StateServiceSOAPRequest to decide whether the built request XML is written to
		/// the Unity log.
		/// </summary>
		public static bool DO_DEBUG = false;
		
		/// <summary>
		/// StateServiceSOAPRequest uses this one key both to encrypt the request Input and to
		/// decrypt the response text.
		/// </summary>
		public static string STATESERVICE_XOR_KEY = "YOUR_STATESERVICE_XOR_KEY";
		public string gameId = "YOUR_GAME_ID";
		public  string codeValidationURL = "http://codes.example/ValidateCode.ashx/";
		public  string ssURL = "http://services.example/hiscore/shared.asmx?op=SharedInfo";
		
		public  string soapHost = "services.example";
		public  string soapMethod = "SharedInfo";
		public  string soapMethodXMLns = "http://tempuri.org/";
		public  string soapAction = "http://tempuri.org/SharedInfo";
		

		
		public string friendsEncryptionKey = "YOUR_FRIENDS_ENCRYPTION_KEY";
		public string friendsInitializationVector = "YOUR_FRIENDS_IV";
		
		public static bool FRIENDS_IS_ENCRYPTED = true;

		public string tokenUrl = "http://friends.example/CurrencyService.ashx/token";
		public string balanceUrl = "http://friends.example/CurrencyService.ashx/balance";
		public string depositUrl = "http://friends.example/CurrencyService.ashx/deposit";
		public string withdrawUrl = "http://friends.example/CurrencyService.ashx/withdraw";
		public string friendshipUrl = "http://friends.example/FriendshipService.ashx/gamefriendshiplist";

		#region getter/setter
		public static string STATESERVICE_GAME_ID{
			get{
				return Instance.gameId;
			}
		}

		public static string STATESERVICE_URL{
			get{
				return Instance.ssURL;
			}
		}

		public static string CODE_VALIDATION_URL{
			get{
				return Instance.codeValidationURL;
			}
		}
		public static string STATESERVICE_SOAP_HOST{
			get{
				return Instance.soapHost;
			}
		}
		public static string STATESERVICE_SOAP_METHOD{
			get{
				return Instance.soapMethod;
			}
		}
		public static string STATESERVICE_SOAP_METHOD_XMLNS{
			get{
				return Instance.soapMethodXMLns;
			}
		}
		public static string STATESERVICE_SOAP_ACTION{
			get{
				return Instance.soapAction;
			}
		}
		#endregion

		/// <summary>
		/// Public and settable, so code can swap in another settings object; createInstance only
		/// builds a new one while this is null.
		/// </summary>
		public static ApplicationSettings _instance;
		public static ApplicationSettings Instance{
			get{
				return createInstance ();
			}
		}

		/// <summary>
		/// Builds the default settings on first use and returns that same object on every later
		/// call.
		/// </summary>
		public static ApplicationSettings createInstance(){
			if (_instance == null) {
				_instance = new ApplicationSettings();
			}
			return _instance;
		}

		public static string FRIENDS_ENCRYPTION_KEY{
			get{
				return Instance.friendsEncryptionKey;
			}
		}

		public static string FRIENDS_INITIALIZATION_VECTOR{
			get{
				return Instance.friendsInitializationVector;
			}
		}

		public static string TOKEN_URL{
			get{
				return Instance.tokenUrl;
			}
		}

		public static string BALANCE_URL{
			get{
				return Instance.balanceUrl;
			}
		}
		
		public static string DEPOSIT_URL{
			get{
				return Instance.depositUrl;
			}
		}
		
		public static string WITHDRAW_URL{
			get{
				return Instance.withdrawUrl;
			}
		}
		
		public static string FRIENDSHIP_URL{
			get{
				return Instance.friendshipUrl;
			}
		}

	}
}
