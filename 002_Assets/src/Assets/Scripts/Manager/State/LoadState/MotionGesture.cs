using UnityEngine;

/// <summary>
/// A gesture watched by the debug gesture state, shown on its debug display.
/// </summary>
class MotionGesture : MonoBehaviour
{
	/// <summary>
	/// Where the gesture shows its state.
	/// </summary>
	public DebugDisplay debugDisplay;
}
