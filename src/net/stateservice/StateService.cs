/*
 * Static front for state-service session data. It forwards the username, sign-in state, service
 * URL and cache clearing to AStateServiceRequest's static members.
 */
using LUFAPI.net.request;

namespace LUFAPI.net.stateservice
{
	public class StateService
	{
		public static string Username{
			get{
				return AStateServiceRequest.Username;
			}
		}

		public static bool IsSignedIn{
			get{
				return AStateServiceRequest.IsSignedIn;
			}
		}

		public static string ServiceURL{
			get
			{
				return AStateServiceRequest.ServiceUrl;
			}
			set
			{
				AStateServiceRequest.ServiceUrl=value;
			}
		}

		public static void clearCache() {
			AStateServiceRequest.clearCache ();
		}
	}
}
