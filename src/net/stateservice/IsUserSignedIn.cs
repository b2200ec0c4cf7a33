/*
 * Checks whether the user is signed in. A cached signed-in flag answers at once without a request.
 * Otherwise a non-empty username in the reply marks the user signed in, stores the name, and fires
 * the matching listener before the general success listener.
 */
using LUFAPI.application;
using LUFAPI.connections;
using LUFAPI.events;

using LUFAPI.net.request;

namespace LUFAPI.net.stateservice
{
	public class IsUserSignedIn : AStateServiceRequest
	{
		public IsUserSignedIn ()
		{
			create ("isuserloggedin", null, null);
		}

		public override void execute ()
		{
			if (IsSignedIn)
			{
				fireUserIsLoggedIn(null);
			}
			else
			{
				request.startRequest();
			}
		}

		protected override void ResponseSuccess (StateServiceEventData eData)
		{			
			string username = eData.getVal ("username");

			IsSignedIn = ( username != "");
			
			if (IsSignedIn)
			{
				AStateServiceRequest.Username = username;
				fireUserIsLoggedIn(eData);
			}
			else
			{
				 fireUserNotLoggedIn(eData);
			}

			base.ResponseSuccess (eData);
		}
	}
}
