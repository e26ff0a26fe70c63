/*
 * Drives the FitFlap play states and the flap-count calibration step. AFitFlapGameState is an
 * abstract base. On every EnterState it looks up the shared panels, profile, session and current
 * character through ServiceLocator<GameContext>, then sets the preview camera and the common
 * panel's groups from three public flags. Later, the flap and distance callbacks write run values
 * into that panel. FitFlapCalibrationState counts flaps from the calibration input with two
 * thresholds and moves through its steps. Both listen for the "Home" event and leave for the menu
 * by naming "MenuGameMode" on the exit state before switching to it.
 */
using UnityEngine;
using Core;

abstract class AFitFlapGameState : AGameState
{
    protected GameCommonPanel CommonPanel;
    protected GamePlayPanel PlayPanel;
    protected PlayerProfile Profile;
    protected FitFlapGameMode GameMode;
    protected SessionData Session;
    internal CharacterData Character;
    protected GameCalibrationPanel CalibrationPanel;

    /// <summary>
    /// Cleared on each EnterState; only OnGameReady sets it to true.
    /// </summary>
    protected bool IsHomeButtonShown;

    // ----------------------------------------------
    // BEHAVIOUR

    public bool showPreviewBackground = false;
    /// <summary>
    /// Read on each EnterState together with showPreviewBackground above: they switch the preview
    /// camera, the feedback group and the flaps and distance groups on or off.
    /// </summary>
    public bool showPreviewGroup = false;
    public bool showScoreGroup = false;

    
    #region Enter
    internal override void EnterState()
    {
        base.EnterState();

        IsHomeButtonShown = false;

        // The as casts give null when a panel of that name is missing or is of another type.
        CommonPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("GameCommonPanel") as GameCommonPanel;
        PlayPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("GamePlayPanel") as GamePlayPanel;
        Profile = ServiceLocator<GameContext>.Instance.Profiles.GetValue();

        // The owning mode must be a FitFlapGameMode; otherwise GameMode is null and the
        // previewCamera check below throws a NullReferenceException.
        GameMode = _gameMode as FitFlapGameMode;

        Session = ServiceLocator<GameContext>.Instance.Session;

        // Assigned only when the input manager asks for calibration; otherwise it keeps its
        // earlier value, which is null on a first entry.
        if (ServiceLocator<GameContext>.Instance.inputManager.ShowCalibration)
        {
            CalibrationPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("CalibrationPanel") as GameCalibrationPanel;
        }

        if (GameMode.previewCamera != null)
        {
            if (showPreviewBackground)
            {
                GameMode.previewCamera.enabled = true;
            }
            else
            {
				GameMode.previewCamera.enabled = false;
            }
        }
    
    	// init panels
		CommonPanel.ShowHomeButton();
        if (showPreviewGroup)
        {
            CommonPanel.ShowFeedbackGroup();
        }
        else
        {
			CommonPanel.HideFeedbackGroup();
        }
        if (showScoreGroup)
        {
            CommonPanel.ShowScoreGroups();
        }
        else
        {
            CommonPanel.HideScoreGroups();
        }
        
        Character = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("Home", new EventBus.EventCallback(OnHomePressed));
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("Home", new EventBus.EventCallback(OnHomePressed));
    }

    /// <summary>
    /// Re-applies the home button and the feedback group; the score groups stay as EnterState set
    /// them.
    /// </summary>
    internal virtual void OnGameReady()
    {
        CommonPanel.ShowHomeButton();
        IsHomeButtonShown = true;
        if (showPreviewGroup)
        {
            CommonPanel.ShowFeedbackGroup();
        }
        else
        {
            CommonPanel.HideFeedbackGroup();
        }
    }

    private void OnPicturesDownload(Texture picture, string id)
    {
    }

    #endregion

    #region Update

    internal virtual void OnFlapsChanged(int _Flaps)
    {
        // The shown count is the stored coin credit plus this run's flaps: with a credit of 120
        // and _Flaps at 5 the label reads "125". The credit is looked up by the enum member's
        // name, "Coins".
        CommonPanel.SetFlapsCount(ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()) + _Flaps);
    }
    
    internal virtual void OnDistanceChanged(float _Score)
    {
        // The coin generator gets the exact float score, while the label gets it truncated toward
        // zero, so 99.9 shows 99. SetDistance plays its tweens whenever the truncated value is a
        // multiple of 100, so scores of 100.2 and 100.7 both trigger them.
        GameMode.CoinsManager.Generator.CurrentScore = _Score;
        CommonPanel.SetDistance((int)_Score);
    }


    #endregion

    #region Notification
    
    internal float GetTimeElapsed()
    {
        return _timeElapsedSinceEnter;
    }
    #endregion

    #region Event Listeners

    internal virtual void OnHomePressed(BKEventParameter _Param)
    {
        ExitToMenu();
    }

    internal void ExitToMenu()
    {
        // GameModeName is written before GoToState, so the exit state already carries its
        // destination when the transition starts.
        _gameMode.ExitState.GameModeName = "MenuGameMode";
        GoToState(_gameMode.ExitState.StateId);
    }

    #endregion

}

/// <summary>
/// Calibration step that counts flaps; it repeats the preview, panel and Home handling of
/// AFitFlapGameState rather than deriving from it.
/// </summary>
class FitFlapCalibrationState : BKCalibrationState
{
    // ----------------------------------------------
    // BEHAVIOUR

    public bool showPreviewBackground = false;
    public bool showPreviewGroup = false;
    public bool showScoreGroup = false;

    protected FitFlapCalibrationPanel FlapPanel;
    protected GameCommonPanel CommonPanel;
    int wonFlapCount = 0;
    /// <summary>
    /// True from the moment the input rises above flapThresholdUp until it falls below
    /// flapThresholdDown. Only EnterState resets it, so a flap that is half done carries over
    /// through FailStep and ResetScript.
    /// </summary>
    bool flapStarted;

    /// <summary>
    /// The gap between the two thresholds is a dead band: with the defaults, input between 0.4 and
    /// 0.6 neither starts nor finishes a flap.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float flapThresholdUp = 0.6f;

    [Range(0.0f, 1.0f)]
    public float flapThresholdDown = 0.4f;

    FitFlapGameMode myGameMode;
    

    internal override int StateId
    {
        get
        {
            return 2;
        }
    }

    internal override void EnterState()
    {
        base.EnterState();
        
		MotionSkeleton.setMode(MotionSkeleton.Mode.CALIBRATION_FLAP_COUNT);

        myGameMode = _gameMode as FitFlapGameMode;

        CommonPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("GameCommonPanel") as GameCommonPanel;

        if (myGameMode.previewCamera != null)
        {
            if (showPreviewBackground)
            {
                myGameMode.previewCamera.enabled = true;
            }
            else
            {
				myGameMode.previewCamera.enabled = false;
            }
        }
    
    	// init panels
		CommonPanel.ShowHomeButton();
        if (showPreviewGroup)
        {
            CommonPanel.ShowFeedbackGroup();
        }
        else
        {
			CommonPanel.HideFeedbackGroup();
        }
        if (showScoreGroup)
        {
            CommonPanel.ShowScoreGroups();
        }
        else
        {
            CommonPanel.HideScoreGroups();
        }
        
        FlapPanel = calibrationPanel as FitFlapCalibrationPanel;

        flapStarted = false;
        wonFlapCount = 0;
        
        // hacky, disable the camera intro animation, so it's not overriden by our camera movements
        if (myGameMode.CameraAnimator != null)
        {
            myGameMode.CameraAnimator.PlayIntro = false;
        }
    }

    internal override int UpdateState()
    {
        // The transition is requested here, yet base.UpdateState still runs in the same call and
        // supplies the return value.
        if (stepValidated)
        {
            GoToState(OutState.StateId);
        }

        return base.UpdateState();
    }

    internal override void ExitState()
    {
        base.ExitState();

		// Runs on every exit, including one through ExitToMenu.
		MotionSkeleton.setMode(MotionSkeleton.Mode.CALIBRATION_SUCCESS);
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("Home", new EventBus.EventCallback(OnHomePressed));
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("Home", new EventBus.EventCallback(OnHomePressed));
    }

    internal virtual void OnHomePressed(BKEventParameter _Param)
    {
        ExitToMenu();
    }

    internal void ExitToMenu()
    {
        _gameMode.ExitState.GameModeName = "MenuGameMode";
        GoToState(_gameMode.ExitState.StateId);
    }
    
    internal virtual void OnGameReady()
    {
        if(showPreviewGroup)
        {
            CommonPanel.ShowFeedbackGroup();
        }
        else
        {
            CommonPanel.HideFeedbackGroup();
        }
    }

    protected override void FailStep()
    {
        base.FailStep();
        wonFlapCount = 0;
    }

    protected override void ResetScript()
    {
        base.ResetScript();
        wonFlapCount = 0;
    }

    /// <summary>
    /// Counts one flap per rise-and-fall cycle of the calibration action value. With the default
    /// thresholds, the inputs 0.3, 0.7, 0.5, 0.35 play out as follows: the flap starts at 0.7,
    /// nothing happens at 0.5, and one flap is counted at 0.35, which also zeroes the base
    /// failTimer. Returns true once the count reaches the current step's targetValue.
    /// </summary>
    protected virtual bool IsFlap()
    {
        if (!flapStarted)
        {
            if (ServiceLocator<GameContext>.Instance.inputManager.GetActionValue(EInputAction.Calibration) > flapThresholdUp)
            {
				flapStarted = true;
            }
        }
        else
        {
            if (ServiceLocator<GameContext>.Instance.inputManager.GetActionValue(EInputAction.Calibration) < flapThresholdDown)
            {
                failTimer = 0;
                wonFlapCount++;
                flapStarted = false;
                // Past the target the count keeps growing but the panel stops updating: with a
                // target of 3 it shows 1, 2, 3 and then stays at 3.
                if (wonFlapCount <= steps[stepIndex].targetValue)
                {
                    FlapPanel.ShowFlapCount(wonFlapCount);
                }
            }
        }

        return wonFlapCount >= steps[stepIndex].targetValue;
    }

    internal override bool CheckCurrentStep()
    {            	
        switch (steps[stepIndex].type)
        {
            case TouchZone.Inside:
                return IsInside();
            case TouchZone.Center:
                return IsCenter();
            case TouchZone.Right:
                return IsRight();
            case TouchZone.Left:
                return IsLeft();

            case TouchZone.Flap:
                return IsFlap();

            default:
                return false;
        }
    }

    internal override bool AdvanceStep()
    {
		// The base's return value is discarded; this returns true only when stepIndex has reached
		// steps.Length, one past the last step.
		base.AdvanceStep();
        return stepIndex == steps.Length;
    }
}
