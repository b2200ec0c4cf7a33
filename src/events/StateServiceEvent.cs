/*
 * Callback type that state-service requests use to hand over their response data.
 */
namespace LUFAPI.events
{
	public delegate void StateServiceEvent(StateServiceEventData eData);
}
