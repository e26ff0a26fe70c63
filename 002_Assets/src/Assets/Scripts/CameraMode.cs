/// <summary>
/// How the player steers: the camera (arms flapping in front of it) or taps on the screen.
/// </summary>
public enum CameraMode
{
	Camera,
	Touch,
}
