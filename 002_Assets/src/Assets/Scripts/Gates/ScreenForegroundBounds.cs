using UnityEngine;

/// <summary>
/// World extents of the play area (the foreground where the avatar, gates and coins move), centred on the world
/// origin: the visible world (a fixed height, the width the screen's aspect gives it), less a margin at the top
/// (sky limit) and bottom (ground) that the avatar does not enter.
/// </summary>
public class ScreenForegroundBounds : MonoBehaviourSingleton<ScreenForegroundBounds>
{
    // # public variables
    [Tooltip("Height of the visible world, in world units")]
    public float Height = 10.0f;

    [Tooltip("Strip kept free at the top and at the bottom of the screen (sky limit and ground), in world units")]
    public float Margin = 0.5f;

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
            // Height is a float, so the division is done in floating point.
            return Height * Screen.width / Screen.height;
        }
    }

    public float ScreenHeightWithMargin
    {
        get
        {
            // With the defaults, 10 - 2 * 0.5 = 9. A margin above half the height makes this
            // negative.
            return ScreenHeight - 2.0f * Margin;
        }
    }

    public float LeftBound
    {
        get
        {
            // Only the vertical extent loses the margin. Left and right span the full visible
            // width.
            return -ScreenWidth / 2.0f;
        }
    }

    public float RightBound
    {
        get
        {
            return ScreenWidth / 2.0f;
        }
    }

    public float TopBound
    {
        get
        {
            return ScreenHeightWithMargin / 2.0f;
        }
    }

    public float BottomBound
    {
        get
        {
            return -ScreenHeightWithMargin / 2.0f;
        }
    }

    /// <summary>
    /// World height of a height given as a ratio of the play area, 0 (ground) .. 1 (sky limit).
    /// </summary>
    public float RatioToY(float a_fRatio)
    {
        // With the defaults, ratio 0 gives -4.5, 0.5 gives 0 and 1 gives 4.5. Ratios outside 0..1
        // are not clamped.
        return BottomBound + a_fRatio * ScreenHeightWithMargin;
    }
}
