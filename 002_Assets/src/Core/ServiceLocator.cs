namespace Core
{
	/// <summary>
	/// Hands out the single instance of a service (the game's GameContext), registered by the start.
	/// </summary>
	internal static class ServiceLocator<T>
	{
		internal static T Instance { get; set; }
	}
}
