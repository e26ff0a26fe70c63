using UnityEngine;

/// <summary>
/// A display of the debug panel that a motion gesture is shown on.
/// </summary>
class DebugDisplay : MonoBehaviour
{
}
