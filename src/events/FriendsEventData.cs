namespace LUFAPI.events
{
	public class FriendsEventData : StateServiceEventData
	{
		public FriendsEventData (string errorText, string responseText) : base (errorText, responseText, false)
		{
		}
	}
}
