namespace Core
{
	/// <summary>
	/// What is known of the game mode being played: its name, whether it is flown with the camera (flaps) and the
	/// camera mode its input uses.
	/// </summary>
	internal class GameModeInfo
	{
		internal string CurrentGameMode = string.Empty;
		internal bool FlapStatus;
		internal CameraMode inputMethod;
	}
}
