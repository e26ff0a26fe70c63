using UnityEngine;
using Core;

/// <summary>
/// The flight level: the avatar, the gates, coins and tombs, the camera rig, the parallax and the day/night cycle,
/// and the figures of the current run (coins, distance, calories) with its score records. The touch mode is one;
/// the motion (camera) mode derives from it. A run starts each time the intro state is entered.
/// </summary>
class FitFlapGameMode : GameMode
{
    /// <summary>
    /// Calorie figures of a run, as the result and leaderboard states fill them.
    /// </summary>
    internal class CalorieInformation
    {
        internal int OverallCalories;
        internal int OverallFlaps;
        internal int CaloriesReal;
        internal float currentCalToFlapMultiplier;
        internal bool isBestWeight;
    }

    /// <summary>
    /// Counts of the current run.
    /// </summary>
    internal class SessionStats
    {
        internal int bonusRestored;
    }

    #region Scene objects

    [Tooltip("Camera showing the player's picture behind the game")]
    public Camera previewCamera;
    public AvatarControl AvatarControl;
    public GatesManager GatesManager;
    public CoinsManager CoinsManager;
    public TombsManager TombsManager;
    public CameraAnimator CameraAnimator;
    public UIParallax UIParallax;
    public TimeCycle timeCycle;
    [Tooltip("Extents of the play area")]
    public ScreenForegroundBounds ForegroundBounds;
    [Tooltip("Light the avatar carries at night")]
    public GameObject candle;

    #endregion

    #region Panels

    [Tooltip("The ids of the flight states that have a panel of their own (one entry per panel)")]
    public int[] panelStateIds;

    [Tooltip("The panel shown with the state of the same index in panelStateIds")]
    public string[] panelNames;

    #endregion

    #region Tuning

    [Tooltip("Calories burnt per second of flight")]
    public float caloriesPerSecond = 10.0f;

    [Tooltip("Coins (flaps) earned per calorie burnt")]
    public float calToFlapsMultiplier = 0.1f;

    [Tooltip("Distance to fly past the boost for the day's game to count, metres")]
    public float distanceToValidateTodayGame = 100.0f;

    [Tooltip("Seconds the candle takes to light up or go out")]
    public float candleFadeDuration = 1.0f;

    #endregion

    #region Run data

    private int m_iCoins = 0;
    private float m_fScore = 0.0f;
    private bool m_bNewRecord = false;

    /// <summary>
    /// Seconds of flight in the gameplay state.
    /// </summary>
    internal float activityTime = 0.0f;
    internal SessionStats sessionStats = new SessionStats();
    internal CalorieInformation HandicapScore = new CalorieInformation();

    /// <summary>
    /// Whether the run's distance was already logged to the score achievements (once per run).
    /// </summary>
    internal bool hasLoggedCaloriesToday = false;

    /// <summary>
    /// Best score of the mode, last run's score, last score saved on the leaderboard.
    /// </summary>
    internal FitFlapScoreData newScore;
    internal FitFlapScoreData newScoreHistory;
    internal FitFlapScoreData lastScore;

    /// <summary>
    /// Coins collected in the run.
    /// </summary>
    internal int Coins
    {
        get { return m_iCoins; }
        set { m_iCoins = value; }
    }

    /// <summary>
    /// Distance of the run, metres.
    /// </summary>
    internal float Score
    {
        get { return m_fScore; }
        set
        {
            m_fScore = value;
            if (AvatarControl != null && AvatarControl.Stats != null)
            {
                AvatarControl.Stats.Score = value;
            }
        }
    }

    internal bool NewRecord
    {
        get { return m_bNewRecord; }
        set { m_bNewRecord = value; }
    }

    /// <summary>
    /// Calories burnt in the run.
    /// </summary>
    internal int CaloriesEarned
    {
        get { return Mathf.FloorToInt(activityTime * caloriesPerSecond); }
    }

    #endregion

    #region Candle

    private bool m_bCandlePaused = false;
    private bool m_bCandleLit = false;
    private float m_fCandleBusyUntil = 0.0f;

    /// <summary>
    /// Whether the candle waits (day and night are changing).
    /// </summary>
    internal bool CandlePaused
    {
        get { return m_bCandlePaused; }
        set { m_bCandlePaused = value; }
    }

    /// <summary>
    /// Pauses the candle or not, and lights it or puts it out (it is busy while it does).
    /// </summary>
    internal void SetCandleState(bool a_bPaused, bool a_bLit)
    {
        m_bCandlePaused = a_bPaused;
        if (m_bCandleLit != a_bLit)
        {
            m_bCandleLit = a_bLit;
            m_fCandleBusyUntil = Time.time + candleFadeDuration;
            if (candle != null)
            {
                candle.SetActive(a_bLit);
            }
        }
    }

    /// <summary>
    /// Whether the candle is lighting up or going out.
    /// </summary>
    internal bool IsCandleBusy()
    {
        return Time.time < m_fCandleBusyUntil;
    }

    /// <summary>
    /// Candle out, not paused: the light of the start of a run.
    /// </summary>
    internal void ResetLight()
    {
        m_bCandlePaused = false;
        m_bCandleLit = false;
        m_fCandleBusyUntil = 0.0f;
        if (candle != null)
        {
            candle.SetActive(false);
        }
    }

    #endregion

    #region Player actions

    /// <summary>
    /// A tap: in the touch mode it is the flap, sent as a full "ChangeVerticalSpeed" command like a flap of the
    /// arms in the camera mode.
    /// </summary>
    internal void CastTap()
    {
        BKEventParameter parameter = new BKEventParameter();
        parameter.stringParameter = "1";
        parameter.sender = this;
        ServiceLocator<GameContext>.Instance.EventManager.FireEvent("ChangeVerticalSpeed", parameter);
    }

    /// <summary>
    /// After a hit: the avatar is invincible for a while.
    /// </summary>
    internal void BecomeInvincible()
    {
        if (AvatarControl != null)
        {
            AvatarControl.InvincibleState = AvatarControl.eInvincibility.Hit;
        }
    }

    #endregion

    #region GameMode implementation

    internal override int GameModeId
    {
        get { return 2; }
    }

    internal override void EnterState()
    {
        StartRun();
        ResetLight();
        base.EnterState();
    }

    /// <summary>
    /// The avatar of the current character: its model, lives and weight.
    /// </summary>
    internal override void LoadAvatar()
    {
        base.LoadAvatar();

        CharacterData character = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter();
        if (character == null || AvatarControl == null)
        {
            return;
        }
        AvatarControl.LifeNumber = character.TotalHitpoints;
        AvatarControl.Animator.SetModel(character.ingamePrefab);
        AvatarControl.Animator.ModifyWeight(character.WeightRatio);
    }

    /// <summary>
    /// The flight's panels hide with it.
    /// </summary>
    internal override void ExitMode()
    {
        base.ExitMode();
        foreach (string panel in panelNames)
        {
            ServiceLocator<GameContext>.Instance.panelManager.HidePanel(panel);
        }
    }

    protected override void Update()
    {
        AGameState previous = GetState();
        base.Update();
        AGameState current = GetState();
        if (current != previous)
        {
            ShowStatePanels(previous, current);
        }
        if (current != previous && current != null && current.StateId == (int)FitFlapGameStates.Intro)
        {
            StartRun();
        }
    }

    #endregion

    /// <summary>
    /// The panels of the state left hide, but for those of the state entered, which show.
    /// </summary>
    private void ShowStatePanels(AGameState previous, AGameState current)
    {
        int currentId = current != null ? current.StateId : -1;
        for (int i = 0; i < panelStateIds.Length; i++)
        {
            if (panelStateIds[i] == currentId)
            {
                ServiceLocator<GameContext>.Instance.panelManager.ShowPanel(panelNames[i]);
            }
            else if (previous != null && panelStateIds[i] == previous.StateId && !IsStatePanel(currentId, panelNames[i]))
            {
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(panelNames[i]);
            }
        }
    }

    private bool IsStatePanel(int stateId, string panel)
    {
        for (int i = 0; i < panelStateIds.Length; i++)
        {
            if (panelStateIds[i] == stateId && panelNames[i] == panel)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The figures of a new run.
    /// </summary>
    private void StartRun()
    {
        m_iCoins = 0;
        Score = 0.0f;
        activityTime = 0.0f;
        m_bNewRecord = false;
        hasLoggedCaloriesToday = false;
        sessionStats = new SessionStats();
        HandicapScore = new CalorieInformation();
        newScore = null;
    }
}
