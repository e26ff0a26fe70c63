using System;
using UnityEngine;
using Core;

/// <summary>
/// The script defining a calibration step.
/// </summary>
[Serializable]
class CalibrationStep
{
	/// <summary>
	/// Not read in this file.
	/// </summary>
	public int targetValue;
	public TouchZone type = TouchZone.Center;
	public float validationTimeRequired = 1f;
	/// <summary>
	/// -1 turns off the failure time-out for the step.
	/// </summary>
	public float failTimeLapse = 5f;
	public bool canBeReset = true;

	/// <summary>
	/// Gets the localization key.
	/// </summary>
	/// <value>The localization key.</value>
	internal string LocalizationKey
	{
		get
		{
			// Example: Center gives "GAME_CALIBRATION_CENTER".
			return "GAME_CALIBRATION_" + type.ToString().ToUpperInvariant();
		}
	}
}

/// <summary>
/// Specificities of the calibration state.
/// </summary>
class BKCalibrationState : AGameState
{
	#region Fields

	#region Set in Editor
	
	/// <summary>
	/// The script defining the calibration steps.
	/// </summary>
	public CalibrationStep[] steps;
	/// <summary>
	/// The index of the step at which we start counting for the average.
	/// </summary>
	public int startCalibrationStepIndex = 1;

	#endregion Set in Editor

	/// <summary>
	/// Sum of the activity samples for the score.
	/// </summary>
	protected float calibrationSum = 0f;
	/// <summary>
	/// Number of samples added to calibrationSum for the score.
	/// </summary>
	protected int sampleCount = 0;
	/// <summary>
	/// The step of calibration of the loop.
	/// </summary>
	protected int stepIndex = 0;
	/// <summary>
	/// Accumulator for time validation.
	/// </summary>
	protected float validationTimer = 0f;
	/// <summary>
	/// Accumulator for time failure.
	/// </summary>
	protected float failTimer = 0f;
	/// <summary>
	/// Set once the last step is validated.
	/// </summary>
	protected bool stepValidated = false;
	/// <summary>
	/// Set once an intermediate step has been passed.
	/// </summary>
	protected bool stepFailed = false;
	/// <summary>
	/// The calibration panel.
	/// </summary>
	protected BKCalibrationPanel calibrationPanel;

	#endregion Fields

	#region Properties

	/// <summary>
	/// Unique identifier for a calibration state
	/// </summary>
	/// <value>Id state</value>
	internal override int StateId
	{
		get { return 2000; }
	}
	
	#endregion Properties

	#region AGameState implementation
	
	/// <summary>
	/// Init the calibration state.
	/// </summary>
	internal override void EnterState()
	{
		base.EnterState();
        // The panel must be a BKCalibrationPanel. Otherwise the cast gives null and the calls
        // below throw.
        calibrationPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel( "CalibrationPanel" ) as BKCalibrationPanel;

		// Call reset script and run.
		calibrationPanel.ResetCalibrationView();
		// Activate inside feedback.
		ResetScript();
	}
	
	/// <summary>
	/// Update the time Elapsed variable.
	/// Check if gotoState in game.
	/// </summary>
	internal override int UpdateState()
	{
		// Wait for the success animation.
		if( !stepValidated )
		{
			// The player is in the validation box.
			if( CheckCurrentStep() )
			{
				// Reinit failure time accumulation.
				failTimer = 0f;
				// Accumulate the validation time.
				validationTimer += Time.deltaTime;

				// Validation Complete score evolution
				if( validationTimer >= steps[ stepIndex ].validationTimeRequired )
				{
					// End
					stepValidated = AdvanceStep();
					// Continue to next
					if( stepValidated )
					{
						// stepValidated only becomes true after the last step. From then on,
						// steps[stepIndex] would be out of range, which is why the whole update is
						// skipped.
						stepFailed = false;

						calibrationPanel.ValidateStep();
					}
					else if( stepIndex > 0 )
					{
						// Set when an intermediate step is passed. It is not read in this file.
						stepFailed = true;
					}
				}
			}
			// The player is not in the validation box.
			else
			{
				// Progress decays while outside the zone instead of resetting. It is capped at
				// failTimeLapse + 1, for example 6 when the lapse is 5. With a lapse of -1 the cap
				// is 0, so any frame outside loses all progress.
				validationTimer = Mathf.Clamp( validationTimer - Time.deltaTime, 0f, steps[ stepIndex ].failTimeLapse + 1f );
				// Accumulate the failure time.
				failTimer += Time.deltaTime;
				// If the failure time is exceded and the calibration can be reset.
				if( steps[ stepIndex ].failTimeLapse != -1f &&
				    failTimer > steps[ stepIndex ].failTimeLapse )
				{
					FailStep();
				}
			}
			
			// Add the global activity to the calibration average.
			if( stepIndex >= startCalibrationStepIndex )
			{
				// One sample is taken per frame, so the average weights each frame equally. Steps
				// before startCalibrationStepIndex are never sampled.
				sampleCount++;
				calibrationSum += MotionSkeleton.getGlobalActivity();	
			}
		}
		return base.UpdateState();
	}
	
	/// <summary>
	/// Save the calibration parameters in engine.
	/// </summary>
	internal override void ExitState()
	{
		base.ExitState();
		// Calculate average.
		float avgActivity = 0f;
		// With no samples the stored activity level is 0.
		if( sampleCount > 0 )
			avgActivity = calibrationSum / sampleCount;

		// Store it in save data.
		ServiceLocator<GameContext>.Instance.Profiles.GetValue().activityLevel = avgActivity;
		// Saved on every exit, whether or not all steps were validated.
		ServiceLocator<GameContext>.Instance.Profiles.Save();
	}
	
	#endregion AGameState implementation

	#region Methods

	/// <summary>
	/// Restore the state for the FE NOT to believe the player fell out of the calibr box.
	/// </summary>
	protected virtual void FailStep()
	{
		// The average restarts from nothing on every failure.
		calibrationSum = 0f;
		sampleCount = 0;
		validationTimer = 0f;
		failTimer = 0f;
		
		int i;
		// Walks back over steps that can be reset. Example: failing at step 3 when
		// steps[1].canBeReset is false restarts at step 2, so a non-resettable step is never
		// redone. If every earlier step can be reset, it restarts at 0.
		for( i = stepIndex; i >= 1; --i )
		{
			if( !steps[ i - 1 ].canBeReset )
				break;
		}
		
		if( i >= 0 )
			stepIndex = i;
		
		stepValidated = false;
		
		stepFailed = false;
		
		// Reset the validation square material.
		calibrationPanel.SetCurrentCalibrationZone( steps[ stepIndex ] );
		
		// Call the before validation action.
		calibrationPanel.ResetFailureAction();
	}
	
	/// <summary>
	/// Restore the state for the FE to appear as at StateGame entry.
	/// </summary>
	protected virtual void ResetScript()
	{
		calibrationSum = 0f;
		sampleCount = 0;
		validationTimer = 0f;
		failTimer = 0f;
		// steps must hold at least one step, or the next call throws.
		stepIndex = 0;
		stepValidated = false;
		
		stepFailed = false;
		
		// Call the before validation action.
		calibrationPanel.SetCurrentCalibrationZone( steps[ stepIndex ] );
		
		// Reset the validation square material.
		calibrationPanel.ResetFailureAction();
	}

	/// <summary>
	/// Handles the events.
	/// </summary>
	protected override void RegisterForEvents()
	{
		base.RegisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe( BKEventType.Next, OnNextPressed );
	}
	
	/// <summary>
	/// Unregister the FE as listener for all events.
	/// </summary>
	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( BKEventType.Next, OnNextPressed );
	}
	
	/// <summary>
	/// Manages the ok event
	/// </summary>
	/// <param name="args">Arguments.</param>
	internal void OnNextPressed( BKEventParameter args )
	{

	}

	/// <summary>
	/// Check if the hips are inside the Calibration Square.
	/// </summary>
	/// <returns><c>true</c>, if in is checked, <c>false</c> otherwise.</returns>
	protected virtual bool IsInside()
	{
		// Inside means no edge hotspot fires while both target hotspots do.
		bool result = calibrationPanel.hotspotTop.HotSpotStatus != HotSpot.EHotSpotState.Triggering
						&& calibrationPanel.hotspotRight.HotSpotStatus != HotSpot.EHotSpotState.Triggering
						&& calibrationPanel.hotspotLeft.HotSpotStatus != HotSpot.EHotSpotState.Triggering
		              		&& calibrationPanel.hotspotTargetBot.HotSpotStatus == HotSpot.EHotSpotState.Triggering
						&& calibrationPanel.hotspotTargetTop.HotSpotStatus == HotSpot.EHotSpotState.Triggering;
		if( result )
		{
			ServiceLocator<GameContext>.Instance.panelManager.fitFlapBackgroundHolder.feedbackBorder.RequestGoodFeedback( .1f, false );
		}
		else
		{
			ServiceLocator<GameContext>.Instance.panelManager.fitFlapBackgroundHolder.feedbackBorder.RequestBadFeedback( .1f, false );
		}
		return result;

	}

	/// <summary>
	/// Check if the hips are inside the center square.
	/// </summary>
	/// <returns><c>true</c>, if in center square, <c>false</c> otherwise.</returns>
	protected virtual bool IsCenter()
	{
		float horizontalActionValue = ServiceLocator<GameContext>.Instance.inputManager.GetActionValue( EInputAction.Horizontal );
		calibrationPanel.UpdateHeroHipsPosition( horizontalActionValue );
		
		// The marker fills with the share of the required time spent, for example 0.5 after half
		// of it.
		calibrationPanel.UpdateCalibrationPosition( TouchZone.Center, validationTimer / steps[stepIndex].validationTimeRequired );
		
		// Closeness to the centre 0.5. For example, 0.5 gives 1 and 0.2 gives 0.7. Validation
		// needs 0.375 < value < 0.625, both bounds exclusive.
		float lerp = ( 1 - Mathf.Abs( .5f - horizontalActionValue ) );
		calibrationPanel.UpdateCalibrationFill ( lerp );
		
		bool result = false;
		if( horizontalActionValue > .375f )
		{
			if( horizontalActionValue < .625f )
			{
				result = true;
			}
		}
			

		if( result )
		{
			ServiceLocator<GameContext>.Instance.panelManager.fitFlapBackgroundHolder.feedbackBorder.RequestGoodFeedback( .1f, false );
		}
		else
		{
			ServiceLocator<GameContext>.Instance.panelManager.fitFlapBackgroundHolder.feedbackBorder.RequestBadFeedback( .1f, false );
		}
		return result;
		
	}
	
	/// <summary>
	/// Check if the hips are inside the Left square.
	/// </summary>
	/// <returns><c>true</c>, if in left square, <c>false</c> otherwise.</returns>
	protected virtual bool IsLeft()
	{
		float horizontalActionValue = ServiceLocator<GameContext>.Instance.inputManager.GetActionValue( EInputAction.Horizontal );
		calibrationPanel.UpdateHeroHipsPosition( horizontalActionValue );
		
		calibrationPanel.UpdateCalibrationPosition( TouchZone.Left, validationTimer / steps[stepIndex].validationTimeRequired );
		
		// Closeness to the left target 0.1. Validation needs a value below 0.25.
		float lerp = ( 1 - Mathf.Abs( .1f - horizontalActionValue ) );
		calibrationPanel.UpdateCalibrationFill (lerp);
		
		bool result = false;
		if( horizontalActionValue < .25f )
		{
			result = true;
		}
		
		if( result )
		{
			ServiceLocator<GameContext>.Instance.panelManager.fitFlapBackgroundHolder.feedbackBorder.RequestGoodFeedback( .1f, false );
		}
		else
		{
			ServiceLocator<GameContext>.Instance.panelManager.fitFlapBackgroundHolder.feedbackBorder.RequestBadFeedback( .1f, false );
		}
		return result;
		
	}
	
	/// <summary>
	/// Check if the hips are inside the Right square.
	/// </summary>
	/// <returns><c>true</c>, if in right square, <c>false</c> otherwise.</returns>
	protected virtual bool IsRight()
	{
		float horizontalActionValue = ServiceLocator<GameContext>.Instance.inputManager.GetActionValue( EInputAction.Horizontal );
		calibrationPanel.UpdateHeroHipsPosition( horizontalActionValue );
		
		calibrationPanel.UpdateCalibrationPosition( TouchZone.Right, validationTimer / steps[stepIndex].validationTimeRequired );
		
		// Closeness to the right target 0.9. Validation needs a value above 0.75.
		float lerp = ( 1 - Mathf.Abs( .9f - horizontalActionValue ) );
		calibrationPanel.UpdateCalibrationFill ( lerp );
		
		bool result = false;
		if( horizontalActionValue > .75f )
		{
			result = true;
		}
		
		if( result )
		{
			ServiceLocator<GameContext>.Instance.panelManager.fitFlapBackgroundHolder.feedbackBorder.RequestGoodFeedback( .1f, false );
		}
		else
		{
			ServiceLocator<GameContext>.Instance.panelManager.fitFlapBackgroundHolder.feedbackBorder.RequestBadFeedback( .1f, false );
		}
		return result;
		
	}

	/// <summary>
	/// Check if the hips are inside the area for which the step calibrates the FE.
	/// </summary>
	/// <returns><c>true</c>, if valid was ised, <c>false</c> otherwise.</returns>
	internal virtual bool CheckCurrentStep()
	{
		// A zone type not listed always returns false, so such a step can only time out.
		switch( steps[stepIndex].type )
		{

		case TouchZone.Inside:
			return IsInside();

		case TouchZone.Center:
			return IsCenter();

		case TouchZone.Right:
			return IsRight();

		case TouchZone.Left:
			return IsLeft();

		default: return false;

		}
	}

	/// <summary>
	/// Tell the calibration panel to ask for a new step.
	/// </summary>
	internal virtual bool AdvanceStep()
	{
		// Reset local.
		validationTimer = 0f;
		failTimer = 0f;

		// Update local.
		stepIndex++;
		// After the last step, stepIndex equals steps.Length and no zone is set.
		if( stepIndex < steps.Length )
		{
			calibrationPanel.SetCurrentCalibrationZone( steps[stepIndex] );
		}
		// End
		return ( stepIndex == steps.Length );
	}
	#endregion Methods
}
