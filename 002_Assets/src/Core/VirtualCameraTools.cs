using UnityEngine;

namespace Core
{
	/// <summary>
	/// The cameras of the GUI, set by the start (scene data).
	/// </summary>
	internal class VirtualCameraTools
	{
		internal Camera guiCamera;
	}
}
