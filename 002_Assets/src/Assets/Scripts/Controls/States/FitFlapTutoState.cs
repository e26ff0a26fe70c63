/*
 * Shows the tutorial before a run. On entry it resets the time cycle to 0 and hides the avatar.
 * Outside flap mode it also shows a weight warning when the character's weight ratio is 0.6 or
 * more. Each update animates the preview quad until a Next event sets tutorialDone, after which
 * the out state's id is returned.
 */
using UnityEngine;
using Core;

/// <summary>
/// 	FitFlap
/// </summary>
internal class FitFlapTutoState : AFitFlapGameState
{
	
	/// <summary>
	/// 	Preview quad animated during the tutorial.
	/// </summary>
	public BasicFeedbackQuad previewQuad;
	
	/// <summary>
	/// Set by the Next event and cleared on every entry.
	/// </summary>
	private bool tutorialDone;
	#region implemented abstract members of MonoBehaviourSingleton

	/// <summary>
	/// Id 1 identifies this state to the state machine.
	/// </summary>
	internal override int StateId {
		get {
			return 1;
		}
	}
	
	/// <summary>
	/// 	Enter the state.
	/// </summary>
	internal override void EnterState ()
	{
		base.EnterState ();
		tutorialDone = false;
		
		GameMode.timeCycle.SetTime(0f);

        GameTutorialPanel aGameTutorialPanel = (GameTutorialPanel)ServiceLocator<GameContext>.Instance.panelManager.GetPanel("GameTutorialPanel");
		CharacterData aCharacterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter();
		
        if(!ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
        { 
            // A ratio of exactly 0.6 shows the warning and 0.59 hides it; in flap mode it is
            // always hidden.
            if (aCharacterData.WeightRatio >= 0.6f)
            {
                aGameTutorialPanel.SetWeightWarningActive(true);
            }
            else
            {
                aGameTutorialPanel.SetWeightWarningActive(false);
            }
		}
		else
		{
            aGameTutorialPanel.SetWeightWarningActive(false);
		}
		
		// Player not moving.
		if (GameMode.AvatarControl != null)
		{
			if (GameMode.AvatarControl.Animator != null)
			{
				GameMode.AvatarControl.Animator.Visible(false);
			}
		}
	}
	
	/// <summary>
	/// 	Update loop.
	/// </summary>
	internal override int UpdateState()
	{
		if (tutorialDone) {
			// OutState is read without a null check, so one must be assigned before Next fires.
			return OutState.StateId;
		}

        if (previewQuad != null)
        {
            previewQuad.Animate();
        }
		
		return base.UpdateState();
	}
	#endregion
	#region implemented abstract members of MonoBehaviourSingleton
	protected override void RegisterForEvents()
	{
		base.RegisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.Next, OnNext);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("CastTap", OnCastTap);
	}
	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.Next, OnNext);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("CastTap", OnCastTap);
	}
	internal void OnNext(BKEventParameter aEventParameter)
	{
        tutorialDone = true;
	}
    
    internal void OnCastTap(BKEventParameter aEventParameter) {
        
    }
	#endregion
}
