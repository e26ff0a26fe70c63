using UnityEngine;

/// <summary>
/// The avatar's flight: a flap gives it an upward speed, gravity pulls it down; it stays between the ground and the
/// sky limit of the play area (ScreenForegroundBounds), at a fixed horizontal place.
/// </summary>
class AvatarFlyMotion : MonoBehaviour
{
    [Tooltip("Downward acceleration, world units per second squared")]
    public float Gravity = 20.0f;

    [Tooltip("Upward speed a full flap gives, world units per second")]
    public float FlapVelocity = 7.5f;

    [Tooltip("Highest falling speed, world units per second")]
    public float MaxFallVelocity = 12.0f;

    [Tooltip("Half the avatar's height: its center keeps this far from the ground and the sky limit")]
    public float Radius = 0.4f;

    [Tooltip("Horizontal place of the avatar, ratio of the play area width from its left bound")]
    public float HorizontalPositionRatio = 0.3f;

    /// <summary>
    /// The avatar moved by this motion (set by AvatarControl).
    /// </summary>
    internal AvatarControl Avatar;

    private float m_fVerticalVelocity;

    /// <summary>
    /// Vertical speed, world units per second (positive: up).
    /// </summary>
    internal float VerticalVelocity
    {
        get
        {
            return m_fVerticalVelocity;
        }
        set
        {
            m_fVerticalVelocity = value;
        }
    }

    /// <summary>
    /// The transform moved: the avatar's.
    /// </summary>
    internal Transform Transform
    {
        get
        {
            return Avatar != null ? Avatar.transform : transform;
        }
    }

    private float Bottom
    {
        get
        {
            return MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.BottomBound + Radius;
        }
    }

    private float Top
    {
        get
        {
            return MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.TopBound - Radius;
        }
    }

    /// <summary>
    /// Whether the avatar is down on the ground.
    /// </summary>
    internal bool IsOnGround
    {
        get
        {
            return Transform.localPosition.y <= Bottom;
        }
    }

    /// <summary>
    /// Puts the avatar at its horizontal place and the given height (clamped to the play area), without speed.
    /// </summary>
    internal void ResetZero(float a_fY)
    {
        ScreenForegroundBounds bounds = MonoBehaviourSingleton<ScreenForegroundBounds>.Instance;
        m_fVerticalVelocity = 0.0f;
        Transform.localPosition = new Vector3(bounds.LeftBound + HorizontalPositionRatio * bounds.ScreenWidth, Mathf.Clamp(a_fY, Bottom, Top), Transform.localPosition.z);
    }

    /// <summary>
    /// A flap of the given strength (0..1) lifts the avatar.
    /// </summary>
    internal void Flap(float a_fStrength)
    {
        m_fVerticalVelocity = FlapVelocity * Mathf.Clamp01(a_fStrength);
    }

    /// <summary>
    /// One frame of flight: gravity, then the move.
    /// </summary>
    internal void UpdatePosition()
    {
        m_fVerticalVelocity = Mathf.Max(m_fVerticalVelocity - Gravity * Time.deltaTime, -MaxFallVelocity);
        UpdateVerticalPosition();
    }

    /// <summary>
    /// One frame of move at the current vertical speed, stopped by the ground and the sky limit.
    /// </summary>
    internal void UpdateVerticalPosition()
    {
        Vector3 position = Transform.localPosition;
        position.y += m_fVerticalVelocity * Time.deltaTime;
        if (position.y <= Bottom)
        {
            position.y = Bottom;
            m_fVerticalVelocity = Mathf.Max(m_fVerticalVelocity, 0.0f);
        }
        else if (position.y >= Top)
        {
            position.y = Top;
            m_fVerticalVelocity = Mathf.Min(m_fVerticalVelocity, 0.0f);
        }
        Transform.localPosition = position;
    }
}
