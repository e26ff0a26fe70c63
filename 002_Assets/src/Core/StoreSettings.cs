namespace Core
{
	/// <summary>
	/// Store configuration: whether real-money purchases are offered.
	/// </summary>
	internal class StoreSettings
	{
		internal bool IsEnabled = true;
	}
}
