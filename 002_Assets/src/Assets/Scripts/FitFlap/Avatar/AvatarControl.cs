using UnityEngine;
using Core;

/// <summary>
/// The flying animal: its state in the run, its lives, invincibility after a hit, and its parts (animator, sound
/// animator, flight motion, stats, boost and magnet effects). Its trigger box meets the obstacles and collectibles:
/// it fires "CollisionWithObstacle" (sender = the Obstacle) and "CollisionWithCollectible" (sender = the
/// ACollectibles) for the gameplay state.
/// </summary>
class AvatarControl : MonoBehaviour
{
    internal enum AvatarState
    {
        Static,     // reset, not running yet
        Intro,      // flying in, not yet under control
        Running,    // running up with its boost (intro)
        Game,       // flying under the player's control
        Waiting,    // out of the gameplay state
        Dead
    }

    internal enum eInvincibility
    {
        None,
        Hit,        // for a while after a hit
        Boost       // while a boost bonus runs
    }

    // # parts
    public AvatarAnimator Animator;
    public AvatarSoundAnimator SoundAnimator;
    public AvatarFlyMotion Motion;
    public AvatarStats Stats;
    public BoostEffect boost;
    public MagnetEffect magnet;

    // # tuning
    [Tooltip("Seconds the avatar stays invincible after a hit or a continue")]
    public float InvincibilityDuration = 2.0f;

    [Tooltip("Size of the avatar's trigger box, world units")]
    public Vector3 ColliderSize = new Vector3(0.7f, 0.7f, 1.0f);

    private AvatarState m_eState = AvatarState.Static;
    private eInvincibility m_eInvincibleState = eInvincibility.None;
    private float m_fInvincibleTimer = 0.0f;
    private int m_iLifeNumber = 3;
    private bool m_bContinue = false;

    #region Properties

    internal AvatarState State
    {
        get { return m_eState; }
        set { m_eState = value; }
    }

    /// <summary>
    /// Number of lives: a hit takes 1/LifeNumber of the health.
    /// </summary>
    internal int LifeNumber
    {
        get { return m_iLifeNumber; }
        set { m_iLifeNumber = Mathf.Max(1, value); }
    }

    /// <summary>
    /// Set when the player pays to continue: the next ResetZero revives the avatar where it is.
    /// </summary>
    internal bool Continue
    {
        get { return m_bContinue; }
        set { m_bContinue = value; }
    }

    /// <summary>
    /// Invincibility: Hit lasts InvincibilityDuration seconds.
    /// </summary>
    internal eInvincibility InvincibleState
    {
        get { return m_eInvincibleState; }
        set
        {
            m_eInvincibleState = value;
            m_fInvincibleTimer = (value == eInvincibility.Hit) ? InvincibilityDuration : 0.0f;
        }
    }

    #endregion

    #region Run

    /// <summary>
    /// Ready for a run at the given height: full health, no speed, no effect. After a paid continue, the avatar is
    /// revived instead, in flight and invincible for a while.
    /// </summary>
    internal void ResetZero(float a_fY = 0.0f)
    {
        if (m_bContinue)
        {
            m_bContinue = false;
            Stats.ResetHealth();
            Motion.ResetZero(a_fY);
            State = AvatarState.Game;
            InvincibleState = eInvincibility.Hit;
            return;
        }

        boost.Stop();
        magnet.Stop();
        Animator.Revive();
        Animator.SwitchBoost(false);
        Animator.SwitchMagnet(false);
        Stats.ResetHealth();
        Stats.Score = 0.0f;
        Motion.ResetZero(a_fY);
        State = AvatarState.Static;
        InvincibleState = eInvincibility.None;
    }

    /// <summary>
    /// The hit that made the avatar invincible stops its climb.
    /// </summary>
    internal void HitOnInvincible()
    {
        Motion.VerticalVelocity = Mathf.Min(Motion.VerticalVelocity, 0.0f);
    }

    #endregion

    #region Unity

    void Awake()
    {
        Animator.Avatar = this;
        Motion.Avatar = this;
        boost.Avatar = this;
        magnet.Avatar = this;

        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null)
        {
            box = gameObject.AddComponent<BoxCollider>();
        }
        box.isTrigger = true;
        box.size = ColliderSize;
    }

    void Update()
    {
        if (m_eInvincibleState == eInvincibility.Hit)
        {
            m_fInvincibleTimer -= Time.deltaTime;
            if (m_fInvincibleTimer <= 0.0f)
            {
                InvincibleState = eInvincibility.None;
            }
        }
    }

    void OnTriggerEnter(Collider a_rOther)
    {
        if (m_eState != AvatarState.Game && m_eState != AvatarState.Intro)
        {
            return;
        }

        ObstacleCollider obstacleCollider = a_rOther.GetComponent<ObstacleCollider>();
        if (obstacleCollider != null && obstacleCollider.Obstacle != null)
        {
            BKEventParameter parameter = new BKEventParameter();
            parameter.sender = obstacleCollider.Obstacle;
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent("CollisionWithObstacle", parameter);
            return;
        }

        ACollectibles collectible = a_rOther.GetComponent<ACollectibles>();
        if (collectible != null)
        {
            BKEventParameter parameter = new BKEventParameter();
            parameter.sender = collectible;
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent("CollisionWithCollectible", parameter);
        }
    }

    #endregion
}
