namespace Core
{
	/// <summary>
	/// A request for a queued popup or toast: which popup to open and what it shows.
	/// </summary>
	internal class PopupRequest : BKEventParameter
	{
		internal string Title;
		internal string Message;
		internal string ButtonMessage;
		internal string NoButtonMessage;
		internal string ContentSprite = string.Empty;
		internal string PopupToOpen;
		internal string Action;
		internal bool LockInteractions;
		internal float Duration;

		internal PopupRequest()
		{
		}
	}
}
