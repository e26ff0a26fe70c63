/*
 * Game mode 1 for motion play. Entering its state locks the Kinect input to camera mode in the
 * started phase, and leaving the mode through ExitMode unlocks it. Each override calls its base
 * first.
 */
using UnityEngine;
using Core;

/// <summary>
/// Specificities of the motion game mode.
/// </summary>
class MotionGameMode : FitFlapGameMode
{
	#region Properties
    
	internal override int GameModeId
	{
		get { return 1; }
	}
	
    #endregion Properties

	#region GameMode implementation
	
	internal override void EnterState()
	{
		base.EnterState();
		
		ServiceLocator<GameContext>.Instance.inputManager.LockKinect( CameraMode.Camera, ActionPhase.Started );
	}
	
    internal override void ExitMode()
    {
        base.ExitMode();
		
		ServiceLocator<GameContext>.Instance.inputManager.UnlockKinect();
    }
	#endregion GameMode implementation
}
