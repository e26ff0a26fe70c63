using UnityEngine;
using Core;

/// <summary>
/// The avatar's run figures: its health, 1 (all lives) .. 0 (dead), and the distance it flew.
/// </summary>
class AvatarStats : MonoBehaviour
{
    /// <summary>
    /// Health under this is none (a sum of 1/LifeNumber steps does not quite reach 0).
    /// </summary>
    const float ZeroHealthTolerance = 0.0001f;

    /// <summary>
    /// Distance flown in the current run; null until the avatar is first reset for a run.
    /// </summary>
    internal float? Score;

    private float m_fHealth = 1.0f;

    /// <summary>
    /// Health, 0..1: fires "HealthChanged" (stringParameter = the new health) on a change, and "ZeroHealth" when it
    /// runs out.
    /// </summary>
    internal float Health
    {
        get
        {
            return m_fHealth;
        }
        set
        {
            float fHealth = Mathf.Clamp01(value);
            if (fHealth < ZeroHealthTolerance)
            {
                fHealth = 0.0f;
            }
            if (fHealth == m_fHealth)
            {
                return;
            }

            float fPrevious = m_fHealth;
            m_fHealth = fHealth;

            BKEventParameter parameter = new BKEventParameter();
            parameter.stringParameter = m_fHealth.ToString();
            parameter.sender = this;
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent("HealthChanged", parameter);

            if (m_fHealth == 0.0f && fPrevious > 0.0f)
            {
                BKEventParameter zeroParameter = new BKEventParameter();
                zeroParameter.sender = this;
                ServiceLocator<GameContext>.Instance.EventManager.FireEvent("ZeroHealth", zeroParameter);
            }
        }
    }

    /// <summary>
    /// Back to full health, silently (the states show the lives themselves when a run starts).
    /// </summary>
    internal void ResetHealth()
    {
        m_fHealth = 1.0f;
    }
}
