/*
 * Callback type that friends requests use to hand over their response data.
 */
namespace LUFAPI.events
{
	public delegate void FriendsEvent(FriendsEventData eData);
}
