/*
 * Friends request that deposits an integer amount, sent as its decimal string form.
 */
using LUFAPI.events;

namespace LUFAPI.net.friends
{
	public class DepositCurrency : AFriendsRequest
	{
		public DepositCurrency (int value)
		{
			create ("deposit", value.ToString());
		}

		protected override void ResponseSuccess (FriendsEventData eData)
		{
			base.ResponseSuccess (eData);
		}
	}
}
