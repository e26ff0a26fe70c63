namespace Core
{
	/// <summary>
	/// Events of the store and the native purchase dialog; their names are the event keys.
	/// </summary>
	internal class NativeEvents
	{
		internal enum NativeEventType
		{
			NativePopupShown,
			NativePopupHidden,
			PackageBought,
			CreditChange
		}
	}
}
