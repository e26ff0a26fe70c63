using UnityEngine;

/// <summary>
/// The avatar's postures and animations: shown or hidden (blinking while invincible after a hit), its weight
/// (size of the model), boost and magnet postures, flapping, gliding and running, hits, losing and dying. It turns
/// the vertical commands of the input ("ChangeVerticalSpeed", "ChangeVerticalPosition") into flight.
/// </summary>
class AvatarAnimator : MonoBehaviour
{
    [Tooltip("The avatar's model, shown when the avatar is visible")]
    public GameObject Model;

    [Tooltip("Vertical speed command (0..1) above which the avatar flaps")]
    public float FlapThreshold = 0.1f;

    [Tooltip("Arms height (0..1) under which the avatar, on the ground, runs")]
    public float LowFlapRatio = 0.1f;

    [Tooltip("Arms height (0..1) over which the arms are up (camera mode)")]
    public float ArmsUpRatio = 0.6f;

    [Tooltip("Arms height (0..1) under which the arms are down again: a flap (camera mode)")]
    public float ArmsDownRatio = 0.4f;

    [Tooltip("Size of the model at the lightest weight")]
    public float MinWeightScale = 0.8f;

    [Tooltip("Size of the model at the heaviest weight")]
    public float MaxWeightScale = 1.3f;

    [Tooltip("Seconds between two blinks while invincible")]
    public float BlinkPeriod = 0.15f;

    [Tooltip("Seconds a hit or a coin animation lasts")]
    public float ShortAnimationDuration = 0.5f;

    /// <summary>
    /// The avatar animated (set by AvatarControl).
    /// </summary>
    internal AvatarControl Avatar;

    private bool m_bVisible = true;
    private bool m_bBlinkHidden = false;
    private float m_fBlinkTimer = 0.0f;
    private bool m_bBoost = false;
    private bool m_bMagnet = false;
    private bool m_bFlapping = false;
    private bool m_bDead = false;
    private int m_iLastFlapCommandFrame = -1;
    private bool m_bArmsUp = false;
    private bool m_bRunning = false;
    private float m_fWeight = 0.0f;
    private string m_sAnimation = "Idle";
    private string m_sShortAnimation = null;
    private float m_fShortAnimationTimer = 0.0f;
    private GameObject m_rModelPrefab = null;
    private GameObject m_rModelInstance = null;

    #region Properties

    internal bool IsVisible
    {
        get { return m_bVisible; }
    }

    /// <summary>
    /// The animation playing: a short one (Hit, Coin) over the posture (Idle, Fly, Flap, Glide, Run, Boost, Lose,
    /// Die).
    /// </summary>
    internal string CurrentAnimation
    {
        get { return m_sShortAnimation ?? m_sAnimation; }
    }

    #endregion

    #region Postures

    internal void Visible(bool a_bVisible)
    {
        m_bVisible = a_bVisible;
        refreshModel();
    }

    /// <summary>
    /// Back to flight after a paid continue.
    /// </summary>
    internal void Continue()
    {
        m_bDead = false;
        m_bFlapping = false;
        m_sAnimation = "Fly";
        Visible(true);
    }

    /// <summary>
    /// The death animation, at the end of the run.
    /// </summary>
    internal void Die()
    {
        m_bDead = true;
        m_bFlapping = false;
        m_sAnimation = "Die";
    }

    /// <summary>
    /// Back to the ready posture for a new run.
    /// </summary>
    internal void Revive()
    {
        m_bDead = false;
        m_bFlapping = false;
        m_sShortAnimation = null;
        m_sAnimation = "Idle";
        Visible(true);
    }

    /// <summary>
    /// The fall when the last life is lost.
    /// </summary>
    internal void Lose()
    {
        m_bDead = true;
        m_bFlapping = false;
        m_sAnimation = "Lose";
    }

    /// <summary>
    /// Boost posture (the run up of the intro) on or off: on, the avatar runs; off, it flies on its own.
    /// </summary>
    /// <returns><c>true</c> if the posture changed.</returns>
    internal bool SwitchBoost(bool a_bOn)
    {
        bool bChanged = m_bBoost != a_bOn;
        m_bBoost = a_bOn;
        if (Avatar != null && Avatar.State != AvatarControl.AvatarState.Dead)
        {
            Avatar.State = a_bOn ? AvatarControl.AvatarState.Running : AvatarControl.AvatarState.Game;
        }
        m_sAnimation = a_bOn ? "Boost" : "Fly";
        return bChanged;
    }

    /// <summary>
    /// Magnet posture on or off.
    /// </summary>
    /// <returns><c>true</c> if the posture changed.</returns>
    internal bool SwitchMagnet(bool a_bOn)
    {
        bool bChanged = m_bMagnet != a_bOn;
        m_bMagnet = a_bOn;
        return bChanged;
    }

    /// <summary>
    /// The character's model (its in-game prefab) under the avatar's model node.
    /// </summary>
    internal void SetModel(GameObject a_rPrefab)
    {
        if (a_rPrefab == m_rModelPrefab)
        {
            return;
        }
        if (m_rModelInstance != null)
        {
            Destroy(m_rModelInstance);
        }
        m_rModelPrefab = a_rPrefab;
        m_rModelInstance = null;
        if (a_rPrefab != null && Model != null)
        {
            m_rModelInstance = (GameObject)Instantiate(a_rPrefab, Model.transform);
        }
    }

    /// <summary>
    /// The avatar's weight as a ratio, 0 (lightest) .. 1 (heaviest): the model's size.
    /// </summary>
    internal void ModifyWeight(float a_fRatio)
    {
        m_fWeight = Mathf.Clamp01(a_fRatio);
        if (Model != null)
        {
            Model.transform.localScale = Vector3.one * Mathf.Lerp(MinWeightScale, MaxWeightScale, m_fWeight);
        }
    }

    #endregion

    #region Flight commands

    /// <summary>
    /// A vertical speed command (0..1: a tap, or the arms' movement in the camera mode): when it rises above the
    /// threshold the avatar flaps up with that strength; a tap is a new flap each time (commands a frame apart or
    /// more). When it falls back under the threshold the avatar glides.
    /// </summary>
    /// <param name="a_bFlapped">The avatar flapped.</param>
    /// <param name="a_bGlided">The avatar stopped flapping and glides.</param>
    internal void ChangeVerticalSpeed(float a_fValue, out bool a_bFlapped, out bool a_bGlided)
    {
        a_bFlapped = false;
        a_bGlided = false;
        if (m_bDead)
        {
            return;
        }

        if (a_fValue > FlapThreshold)
        {
            if (!m_bFlapping || Time.frameCount - m_iLastFlapCommandFrame > 1)
            {
                flap(a_fValue);
                a_bFlapped = true;
            }
            m_bFlapping = true;
            m_iLastFlapCommandFrame = Time.frameCount;
        }
        else if (m_bFlapping)
        {
            m_bFlapping = false;
            a_bGlided = true;
            m_sAnimation = m_bBoost ? "Boost" : "Glide";
        }
    }

    /// <summary>
    /// The height of the arms, 0 (down) .. 1 (up), in the camera mode: a beat of the arms (up, then down) is a
    /// flap.
    /// </summary>
    /// <param name="a_bLowFlap">The arms came down while the avatar is on the ground: it runs.</param>
    internal void ChangeYHeight(float a_fHeight, out bool a_bLowFlap)
    {
        bool bLowLimitReached, bHighLimitReached;
        ChangeYHeight(a_fHeight, out a_bLowFlap, out bLowLimitReached, out bHighLimitReached);
    }

    /// <param name="a_bLowLimitReached">The arms are under the bottom of what the camera sees.</param>
    /// <param name="a_bHighLimitReached">The arms are over the top of what the camera sees.</param>
    internal void ChangeYHeight(float a_fHeight, out bool a_bLowFlap, out bool a_bLowLimitReached, out bool a_bHighLimitReached)
    {
        a_bLowFlap = false;
        a_bLowLimitReached = a_fHeight < 0.0f;
        a_bHighLimitReached = a_fHeight > 1.0f;
        a_fHeight = Mathf.Clamp01(a_fHeight);
        if (m_bDead)
        {
            return;
        }

        if (a_fHeight >= ArmsUpRatio)
        {
            m_bArmsUp = true;
        }
        else if (a_fHeight <= ArmsDownRatio)
        {
            bool bWasUp = m_bArmsUp;
            m_bArmsUp = false;
            if (bWasUp)
            {
                // the beat down of the wings
                flap(1.0f);
            }
            else if (a_fHeight <= LowFlapRatio && !m_bRunning && Avatar != null && Avatar.Motion != null && Avatar.Motion.IsOnGround)
            {
                a_bLowFlap = true;
                m_sAnimation = m_bBoost ? "Boost" : "Run";
            }
        }
        m_bRunning = a_fHeight <= LowFlapRatio && Avatar != null && Avatar.Motion != null && Avatar.Motion.IsOnGround;
    }

    #endregion

    #region Short animations

    internal void Collide()
    {
        playShortAnimation("Hit");
    }

    internal void CollideWithCoin()
    {
        playShortAnimation("Coin");
    }

    #endregion

    private void flap(float a_fStrength)
    {
        if (Avatar != null && Avatar.Motion != null)
        {
            Avatar.Motion.Flap(a_fStrength);
        }
        m_sAnimation = m_bBoost ? "Boost" : "Flap";
    }

    private void playShortAnimation(string a_sName)
    {
        m_sShortAnimation = a_sName;
        m_fShortAnimationTimer = ShortAnimationDuration;
    }

    private void refreshModel()
    {
        if (Model != null)
        {
            bool bShown = m_bVisible && !m_bBlinkHidden;
            if (Model.activeSelf != bShown)
            {
                Model.SetActive(bShown);
            }
        }
    }

    void Update()
    {
        if (m_sShortAnimation != null)
        {
            m_fShortAnimationTimer -= Time.deltaTime;
            if (m_fShortAnimationTimer <= 0.0f)
            {
                m_sShortAnimation = null;
            }
        }

        // blink while invincible after a hit
        bool bBlinking = Avatar != null && Avatar.InvincibleState == AvatarControl.eInvincibility.Hit;
        if (bBlinking)
        {
            m_fBlinkTimer -= Time.deltaTime;
            if (m_fBlinkTimer <= 0.0f)
            {
                m_fBlinkTimer = BlinkPeriod;
                m_bBlinkHidden = !m_bBlinkHidden;
            }
        }
        else
        {
            m_fBlinkTimer = 0.0f;
            m_bBlinkHidden = false;
        }
        refreshModel();
    }
}
