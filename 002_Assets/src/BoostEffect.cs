using UnityEngine;
using Core;

public class BoostEffect : MonoBehaviour
{
    /// <summary>
    /// The avatar boosted (set by AvatarControl).
    /// </summary>
    internal AvatarControl Avatar;

    private float m_fRemainingDistance = 0.0f;
    private Pattern m_rPattern = null;

    internal bool IsActive
    {
        get { return m_fRemainingDistance > 0.0f; }
    }

    /// <summary>
    /// The run goes the given times faster for the given distance; the avatar is invincible meanwhile.
    /// </summary>
    public void Activate(float a_fDistance, float a_fSpeed)
    {
        // Without a current pattern there is nothing to speed up, so the call does nothing and the
        // avatar is not made invincible.
        FitFlapGameMode level = ServiceLocator<GameContext>.Instance.GameModes.GetCurrent<FitFlapGameMode>();
        if (level == null || level.GatesManager == null || level.GatesManager.Generator.CurrentPattern == null)
        {
            return;
        }

        m_rPattern = level.GatesManager.Generator.CurrentPattern;
        m_rPattern.SpeedFactor = a_fSpeed;
        // Distances add up, so a second boost lengthens the remaining way, while the speed factor
        // is replaced by the latest call.
        m_fRemainingDistance += a_fDistance;
        Avatar.InvincibleState = AvatarControl.eInvincibility.Boost;
        if (Avatar.SoundAnimator != null)
        {
            Avatar.SoundAnimator.Boost();
        }
    }

    /// <summary>
    /// Ends the boost at once.
    /// </summary>
    internal void Stop()
    {
        m_fRemainingDistance = 0.0f;
        if (m_rPattern != null)
        {
            m_rPattern.SpeedFactor = 1.0f;
            m_rPattern = null;
        }
        // Only clears invincibility that the boost itself set; any other state is left as is.
        if (Avatar != null && Avatar.InvincibleState == AvatarControl.eInvincibility.Boost)
        {
            Avatar.InvincibleState = AvatarControl.eInvincibility.None;
        }
    }

    void Update()
    {
        if (!IsActive)
        {
            return;
        }
        if (Avatar.State == AvatarControl.AvatarState.Dead)
        {
            Stop();
            return;
        }
        // The distance only counts down in Game state, so other living states pause the boost.
        if (Avatar.State == AvatarControl.AvatarState.Game)
        {
            // the way covered at the boosted speed
            m_fRemainingDistance -= Mathf.Abs(m_rPattern.ObstaclesSpeed) * Time.deltaTime;
            if (m_fRemainingDistance <= 0.0f)
            {
                Stop();
            }
        }
    }
}
