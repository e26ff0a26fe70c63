/*
 * Runs the calibration countdown before a flight. EnterState resets the avatar to minus half the
 * screen height with margin and sets its life count, then resets gates, coins and tombs, sets the
 * parallax speed and shows the calibration panel. Each UpdateState animates camera, avatar and
 * parallax, refreshes the countdown and adds the frame time to calibrationTimer. Once calibration
 * is marked done or the timer passes CalibrationTime, it returns the out state's id, or 2001
 * without one. Height events reset the timer whenever the player leaves the height limits, so the
 * countdown only advances while in range.
 */
using UnityEngine;
using Core;

/// <summary>
/// 	FitFlap Game state
///     Calibration state, where the player is flapping to get ready for flight
/// </summary>
/// <description>
/// 	This state is when the player is ready to start a flight
/// </description>
internal class FitFlapTestFlightState : AFitFlapGameState
{
	/// <summary>
	/// Time of the calibration before the player gets in control of its character
	/// </summary>
    public float CalibrationTime = 3.0f;

	/// <summary>
	/// true once the calibration succeeded or was skipped
	/// </summary>
    protected bool calibrationDone;
	
	/// <summary>
	/// state timer
	/// </summary>
	private float calibrationTimer = 0.0f;
	#region implemented abstract members of MonoBehaviourSingleton
	/// <summary>
	/// Id 4 identifies this state to the state machine.
	/// </summary>
	internal override int StateId {
		get {
			return 4;
		}
	}
	
	/// <summary>
	/// Init the FitFlap test flight, set the gates speed and the character speed
	/// </summary>
	internal override void EnterState ()
	{
		base.EnterState();
		calibrationTimer = 0.0f;
		
		if (GameMode.AvatarControl != null)
		{
			GameMode.AvatarControl.ResetZero(-1.0f * MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.ScreenHeightWithMargin / 2.0f);
			GameMode.AvatarControl.LifeNumber = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCharacter(Profile.CharacterIndex).TotalHitpoints;
			
			if (GameMode.AvatarControl.Animator != null)
			{
				GameMode.AvatarControl.Animator.Visible(true);
				bool abDontCare, abDontCareEither;

                GameMode.AvatarControl.Animator.ChangeVerticalSpeed(1.0f, out abDontCare, out abDontCareEither);
			}
		}
		
		// Unity's object truth test is false when GatesManager is missing or destroyed. Coins are
		// reset together with gates; tombs and the current gate pattern are reset only when
		// present.
		if (GameMode.GatesManager ) {
			GameMode.GatesManager.ResetZero();
			GameMode.CoinsManager.ResetZero();

            if (GameMode.TombsManager)
            {
                GameMode.TombsManager.ResetZero();
                GameMode.TombsManager.Generator.ResetZero();
            }
			
			if(GameMode.GatesManager.Generator.CurrentPattern != null) {
				GameMode.GatesManager.Generator.CurrentPattern.ResetZero();
			}
		}
		
		// Restore parallax backgrounds to original state
        if (GameMode.UIParallax != null)
        {
			GameMode.UIParallax.ScrollingSpeed.x = -3.0f;
		}
		
		if (GameMode.CameraAnimator != null)
		{
			GameMode.CameraAnimator.PlayIntro = false;
		}
		
		// Show the calibration thing.
		CalibrationPanel.ShowPanel();
		// Starts the display at the full time, e.g. 3 of 3.
		CalibrationPanel.UpdateCountdownIfChanged(CalibrationTime, CalibrationTime);
	}
	
	/// <summary>
	/// 		Main cycle of this state.
	/// </summary>
	/// <description>
	/// 		Loop that will be iterated at each frame to manage this state.
	/// </description>
	internal override int UpdateState() {
		// calibrationDone is set by CalibrationSuccess, Skip or CompleteCalibration. The timer
		// path needs more than CalibrationTime seconds without a limit reset.
		if (calibrationDone || calibrationTimer > CalibrationTime)
		{
			if (OutState != null) {
				return OutState.StateId;
			}
			
			return 2001;
		}
		
		if (GameMode.CameraAnimator != null) {
			GameMode.CameraAnimator.AnimateCamera();
		}
		
		if (GameMode.AvatarControl != null)
		{
			if (GameMode.AvatarControl.Motion != null)
			{
            	GameMode.AvatarControl.Motion.UpdatePosition();
			}
            if (GameMode.AvatarControl.State == AvatarControl.AvatarState.Static) {
				GameMode.UIParallax.MoveParallax();
			}
		}

        // Shows remaining and total time. The timer grows after the display, so the first frame
        // shows the full time.
        CalibrationPanel.UpdateCountdownIfChanged(CalibrationTime - calibrationTimer, CalibrationTime);
        
		calibrationTimer += Time.deltaTime;
        return base.UpdateState();
	}
	
	internal override void ExitState ()
	{
		base.ExitState ();
		
		if (GameMode.CameraAnimator != null)
		{
			GameMode.CameraAnimator.PlayIntro = false;
		}
		// Cleared on exit, so the flag is false when the state is next entered.
		calibrationDone = false;
	}
	#endregion
	#region implemented abstract members of MonoBehaviourSingleton
	protected override void RegisterForEvents()
	{
		base.RegisterForEvents();
		// Skip shares the CalibrationSuccess handler, so skipping also ends calibration on the
		// next update.
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("CalibrationSuccess", OnCalibrationSuccess);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ChangeVerticalPosition", OnChangeVerticalPosition);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ChangeVerticalSpeed", OnChangeVerticalSpeed);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.Skip, OnCalibrationSuccess);
	}
	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("CalibrationSuccess", OnCalibrationSuccess);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ChangeVerticalPosition", OnChangeVerticalPosition);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ChangeVerticalSpeed", OnChangeVerticalSpeed);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.Skip, OnCalibrationSuccess);
	}
	internal void OnCalibrationSuccess (BKEventParameter bkEvent)
	{
		calibrationDone = true;
	}
	
    /// <summary>
    /// Parses the height with float.Parse, which follows the current culture, moves the avatar and
    /// plays the run sound on a low flap. Any positive height marks calibration as started. The low
    /// limit shows "come closer" and the high limit "go back"; either one resets calibrationTimer
    /// to 0 so the countdown restarts. In range, both hints hide.
    /// </summary>
    internal void OnChangeVerticalPosition(BKEventParameter aBKEvent)
    {
        var aHeight = float.Parse(aBKEvent.stringParameter);
        bool abHighLimitReached, abLowLimitReached, abLowFlap;
        GameMode.AvatarControl.Animator.ChangeYHeight(aHeight, out abLowFlap, out abLowLimitReached, out abHighLimitReached);

        if (abLowFlap)
        {
            if(GameMode.AvatarControl != null) {
                if(GameMode.AvatarControl.SoundAnimator != null) {
                    GameMode.AvatarControl.SoundAnimator.Run();
                }
            }
        }
        
        if (aHeight > 0)
        {
            CalibrationPanel.MarkStarted();
        }

        if (abLowLimitReached)
        {
            CalibrationPanel.SetComeCloserVisible(true);
            CalibrationPanel.SetGoBackVisible(false);
            calibrationTimer = 0.0f;
        }
        else if (abHighLimitReached)
        {
            CalibrationPanel.SetGoBackVisible(true);
            CalibrationPanel.SetComeCloserVisible(false);
            calibrationTimer = 0.0f;
        }
        else
        {
            CalibrationPanel.SetComeCloserVisible(false);
            CalibrationPanel.SetGoBackVisible(false);
        }
    }

    internal void OnChangeVerticalSpeed(BKEventParameter aBKEvent)
    {
        var aVSpeed = float.Parse(aBKEvent.stringParameter);
        bool abFlapped, abGlided;
        GameMode.AvatarControl.Animator.ChangeVerticalSpeed(aVSpeed, out abFlapped, out abGlided);

        if (abFlapped && GameMode.AvatarControl != null && GameMode.AvatarControl.SoundAnimator != null)
        {
            GameMode.AvatarControl.SoundAnimator.Flap();
        }
        else if (abGlided)
        {
            if(GameMode.AvatarControl != null) {
                if(GameMode.AvatarControl.SoundAnimator != null) {
                    GameMode.AvatarControl.SoundAnimator.Glide();
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Same effect as the CalibrationSuccess event, for callers that hold a direct reference.
    /// </summary>
    internal void CompleteCalibration()
    {
        calibrationDone = true;
    }
}
