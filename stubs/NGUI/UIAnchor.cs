// Stand-in for NGUI's UIAnchor: keeps an object at a side of its container as seen by the UI camera.
// Nothing is laid out here; the anchor keeps its settings.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	/// <summary>
	/// NGUI's Side also has Left, Right and the four corners; this stub has only three.
	/// </summary>
	public enum Side
	{
		Top,
		Bottom,
		Center,
	}

	public Camera uiCamera { get; set; }
	public GameObject container { get; set; }
	public Side side { get; set; } = Side.Center;
}
