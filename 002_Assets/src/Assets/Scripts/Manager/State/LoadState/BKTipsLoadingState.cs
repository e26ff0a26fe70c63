using Core;

/// <summary>
/// Specificities of the loading panel for a FitFlap game.
/// </summary>
class BKTipsLoadingState : BKLoadingState
{
	#region Fields
	
	//Reference to the script managing the tipsloadingScreen animations.
	TipsLoadingScreen tipsLoading;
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
		// The overlay must be a TipsLoadingScreen.
		tipsLoading = ServiceLocator<GameContext>.Instance.panelManager.ddolOverlay as TipsLoadingScreen;
		// The loading label shows and the go button is hidden until the check in UpdateState swaps
		// them.
		tipsLoading.SetGoButtonVisible( false );
		tipsLoading.SetLoadingLabelVisible( true );
	}
	
	/// <summary>
	/// Shows the go button once loaded and waits for a request to go out.
	/// </summary>
	/// <returns>The next state id.</returns>
	internal override int UpdateState()
	{
        // Checked every frame. While the flag is set, the go button replaces the loading label.
        if (_gameMode.hasToWaitAssetLoading)
		{
			tipsLoading.SetGoButtonVisible( true );
			tipsLoading.SetLoadingLabelVisible( false );
		}

		// Check for end of gameMode setup.
		_timeElapsedSinceEnter += UnityEngine.Time.deltaTime;
		
		// -1 means no state is requested. Any other value plays the overlay enter tween before
		// leaving.
		if( _requestedStateId != -1 )
        {
            ServiceLocator<GameContext>.Instance.panelManager.ddolOverlay.SetTweenEnter();
            return _requestedStateId;
        }
		return StateId;
	}

	protected override void RegisterForEvents()
	{
		base.RegisterForEvents();
		// Continue leads to OutState. UnregisterForEvents removes the same handler.
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe( BKEventType.Continue, OnContinue );
	}

	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( BKEventType.Continue, OnContinue );
	}

	private void OnContinue( BKEventParameter arg )
	{
		GoToState( OutState.StateId );
	}
	
	#endregion AGameState implementation
}
