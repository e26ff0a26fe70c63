/*
 * Holds the game until the player has flapped steadily enough, then moves on after a short delay.
 * Each frame, CheckForFlap reads the Flap input action and records a timestamp per detected flap,
 * with a cooldown between detections, and timestamps older than a window are dropped. Once more
 * than recordFlapCount timestamps are held, each further flap raises a counter shown on the
 * evaluation panel. The counter falls back to zero if no counted flap follows within
 * resetAlertTime. Reaching requiredFlapCount starts endDelay, after which UpdateState returns
 * OutState. Global activity is summed over the frames in which the counter is live and the delay
 * has not begun.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core;

class FitFlapFlapDetectionState : AFitFlapGameState
{
    GameActivityEvaluationPanel movingPanel;
    /// <summary>
    /// Flap times, oldest first, since each one is appended with AddLast; RemoveOutdatedFlap relies
    /// on that order to stop at the first recent entry.
    /// </summary>
    LinkedList<DateTime> datesOfFlap = new LinkedList<DateTime>();

    public int recordFlapCount = 3;

    public int requiredFlapCount = 5;
	public float flapValueToReach = 0.2f;
	public float flapDetectionCooldownDuration = 0.3f;
	public float flapLifetime = 1.5f;
	public float cameraMaxActivityFactor = 3.0f;
    public float endDelay = 1.5f;

    private int currentFlapCount = 0;
	private float resetAlertTime = 2.0f;
	private float currentResetAlertTime = 0.0f;

    private float cumulatedActivityValues = 0.0f;
    private int cumulatedActivityFramesCount = 0;
    private float averageActivityLevelOnGame
    {
        // Mean activity per sampled frame, returning 0 before any frame has been sampled so no
        // division by zero occurs.
        get { if (cumulatedActivityFramesCount == 0) {return 0.0f; } return cumulatedActivityValues / cumulatedActivityFramesCount; }
    }
    private bool hasEndDelayStarted = false;
    private float endDelayTimer = 0.0f;
    private float flapCooldownTimer = 0.0f;


	internal override int StateId
	{
		get { return 1; }
	}

	internal override void EnterState ()
	{
		base.EnterState();
        movingPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("GameActivityEvaluationPanel") as GameActivityEvaluationPanel;

        if (GameMode.AvatarControl != null)
        {
            GameMode.AvatarControl.ResetZero(-1f * MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.ScreenHeightWithMargin / 2f);
            GameMode.AvatarControl.Animator.SwitchBoost(false);
            GameMode.AvatarControl.Animator.SwitchMagnet(false);
            // The life count comes from the selected character's total hitpoints; gameplay divides
            // health by this number on each hit.
            GameMode.AvatarControl.LifeNumber = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCharacter(Profile.CharacterIndex).TotalHitpoints;
            
            if (GameMode.AvatarControl.Animator != null)
            {
                GameMode.AvatarControl.Animator.ModifyWeight(Character.WeightRatio);
                GameMode.AvatarControl.Animator.Visible(true);
				bool flapped;
				bool glided;
                GameMode.AvatarControl.Animator.ChangeVerticalSpeed(1f, out flapped, out glided);
            }
        }
		
		if (GameMode.CameraAnimator != null)
		{
            GameMode.CameraAnimator.PlayIntro = true;
		}
		
		if (GameMode.UIParallax != null)
		{
            GameMode.UIParallax.ScrollingSpeed.x = -3f;
		}
				
		if (GameMode.CameraAnimator != null)
		{
			GameMode.CameraAnimator.PlayIntro = false;
		}

        ResetScript();
	}
	
	internal override int UpdateState ()
	{
		if (GameMode.CameraAnimator != null)
		{
			GameMode.CameraAnimator.AnimateCamera();
		}
		
		if (GameMode.AvatarControl != null)
		{
            if (GameMode.AvatarControl.State == AvatarControl.AvatarState.Game)
			{
                GameMode.UIParallax.MoveParallax();
            }
		}
		
		EvaluateActivity();
		
		// Evaluate RESET call
		if (currentResetAlertTime > 0)
        {
			currentResetAlertTime -= Time.deltaTime;
			
			if (currentResetAlertTime < 0)
			{
				currentFlapCount = 0;
			}
		}
		
		// reach goal
		if (hasEndDelayStarted == false && currentFlapCount >= requiredFlapCount)
		{
			hasEndDelayStarted = true;
			endDelayTimer = endDelay;
		}
		
		if (hasEndDelayStarted)
		{
			endDelayTimer -= Time.deltaTime;
			if (endDelayTimer < 0)
			{
				return OutState.StateId;
			}
		}
		
		return base.UpdateState ();
	}
	
	internal override void ExitState ()
	{
        base.ExitState();
        ServiceLocator<GameContext>.Instance.Profiles.Save();
	    datesOfFlap.Clear();
	}

    private void EvaluateActivity()
    {
        CheckForFlap();
        
        // Activity is sampled only after the same warm-up that gates flap counting, and no longer
        // once the end delay is running.
        if (datesOfFlap.Count > recordFlapCount)
        {
            if (!hasEndDelayStarted)
            {
                cumulatedActivityValues += MotionSkeleton.getGlobalActivity();
                cumulatedActivityFramesCount ++;
            }
		}
	}

	
	private void CheckForFlap()
	{
		// This is an else-if, so on frames spent cooling down the input is not read at all. With a
		// 0.3 s cooldown, holding the flap value above 0.2 registers at most about three flaps per
		// second.
		if (flapCooldownTimer > 0f)
		{
			flapCooldownTimer -= Time.deltaTime;
		}
		else if (ServiceLocator<GameContext>.Instance.inputManager.GetActionValue(EInputAction.Flap) >= flapValueToReach)
		{
			ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Flap", 1);
			
			flapCooldownTimer = flapDetectionCooldownDuration;
	        datesOfFlap.AddLast(DateTime.Now);
	        // With recordFlapCount 3, the first three flaps are only stored; the fourth gives a
	        // count of 1 and the eighth gives 5. This assumes no timestamp expires and each
	        // counted flap comes within 2 s of the one before.
	        if (datesOfFlap.Count > recordFlapCount)
	        {
	            currentFlapCount++;
				
				currentResetAlertTime = resetAlertTime;
				movingPanel.PlayFlapCount(currentFlapCount);
			}
		}
		
		RemoveOutdatedFlap ();
	}
	
	private void RemoveOutdatedFlap()
	{
        LinkedListNode<DateTime> currentFlapDetection = datesOfFlap.First;
        while (currentFlapDetection != null)
        {
            // The window is flapLifetime × requiredFlapCount, 1.5 × 5 = 7.5 s by default. Because
            // entries are in time order, the loop stops at the first one still inside the window.
            if ((DateTime.Now - currentFlapDetection.Value).TotalSeconds > flapLifetime * requiredFlapCount)
            {
                currentFlapDetection = currentFlapDetection.Next;
                datesOfFlap.RemoveFirst();
            }
            else
            {
                break;
            }
        }
	}

    /// <summary>
    /// Timestamps are left alone here; ExitState clears them. resetAlertTime is restored to 2 s on
    /// every entry.
    /// </summary>
    private void ResetScript()
    {
        cumulatedActivityFramesCount = 0;
        cumulatedActivityValues = 0;
        
        flapCooldownTimer = 0.0f;
        
        hasEndDelayStarted = false;
        endDelayTimer = 0.0f;
        
        currentResetAlertTime = 0.0f;
        resetAlertTime = 2.0f;
        
        currentFlapCount = 0;
    }
}
