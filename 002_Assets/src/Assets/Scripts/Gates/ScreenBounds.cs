using UnityEngine;

/// <summary>
/// World extents of what the game camera shows, centred on the world origin: a fixed height, and the width the
/// screen's aspect gives it.
/// </summary>
public class ScreenBounds : MonoBehaviour
{
    // # public variables
    [Tooltip("Height of the visible world, in world units")]
    public float Height = 10.0f;

    public float ScreenHeight
    {
        get
        {
            return Height;
        }
    }

    public float ScreenWidth
    {
        get
        {
            // Example: Height 10 on a 1920x1080 screen gives about 17.8.
            return Height * Screen.width / Screen.height;
        }
    }
}
