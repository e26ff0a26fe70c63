using System;
using System.Collections.Generic;
using UnityEngine;
using Core;

/// <summary>
/// A state used as an intermediate when loading, since between states the manager does not update.
/// </summary>
public class BKLoadingState : AGameState
{
	#region Fields
	
	// The duration of the loading screen.
	private const float LOADING_TIME = 0.2f;
	// The elapsed time since the start of the state.
	private float loadingTimeElapsed;

	/// <summary>
	/// The list of the scenes containing the panels to load.
	/// </summary>
	[Tooltip( "The list of the scenes containing the BKPanels you need in your GameMode." )]
	public List<string> panelsToLoad = new List<string>();
	
	#endregion Fields

	#region Properties
    
	/// <summary>
	/// Unique identifier of this state.
	/// </summary>
	/// <value>
	/// The id.
	/// </value>
	internal override int StateId
	{
		get { return 2009; }
	}
	
	#endregion Properties

	#region AGameState implementation
    
	/// <summary>
	/// Init members.
	/// </summary>
	internal override void EnterState()
	{
		base.EnterState();
		
		loadingTimeElapsed = 0f;
        // Order matters: old panels are unloaded first so unused assets can be freed and collected
        // before the new panels load.
        ServiceLocator<GameContext>.Instance.panelManager.UnloadAllLoadedPanels();
        AsyncOperation asyncOperation = Resources.UnloadUnusedAssets();
        System.GC.Collect();

        ServiceLocator<GameContext>.Instance.panelManager.LoadPanels(panelsToLoad);
	}
	
	/// <summary>
	/// Wait for LOADING_TIME and go out.
	/// </summary>
	/// <returns>The next state id.</returns>
	internal override int UpdateState()
	{
		// Check for end of gameMode setup.
		if( _gameMode.hasToWaitAssetLoading )
		{
			// While the game mode asks to wait, the screen holds for at least LOADING_TIME (0.2s);
			// once that is reached, the next update leaves.
			if( loadingTimeElapsed < LOADING_TIME )
			{
				loadingTimeElapsed += Time.deltaTime;
			}
			else
			{
				// The overlay tween starts just before switching to OutState.
				ServiceLocator<GameContext>.Instance.panelManager.ddolOverlay.SetTweenEnter();
				return OutState.StateId;
			}
		}
		return base.UpdateState();
	}

    internal override void ExitState()
    {
        base.ExitState();
        // A second collection on exit, after the new panels have loaded.
        System.GC.Collect();
    }
	#endregion AGameState implementation
}
