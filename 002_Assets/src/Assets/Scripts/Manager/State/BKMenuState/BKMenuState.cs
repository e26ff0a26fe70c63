using UnityEngine;
using Core;

/// <summary>
/// Specificities of the base menu state.
/// </summary>
abstract class BKMenuState : AGameState
{	
	/// <summary>
	/// Wether or not this state should display a his main panel back button, if possible.
	/// </summary>
	[Tooltip( "Wether or not this state should display a his main panel back button, if possible." )]
	public bool needsBackButton = true;
	
	/// <summary>
	/// Wether or not this state should allow an other state to go back to this one.
	/// </summary>
	[Tooltip( "Wether or not this state should allow an other state to go back to this one." )]
	public bool shouldStayInStack = true;
	
	/// <summary>
	/// The game mode that called this instance.
	/// </summary>
	protected BKMenuGameMode gameMode;
	
	/// <summary>
	/// Whether or not quitting the game has been requested.
	/// </summary>
	protected bool quitRequested = false;
	
	#region AGameState implementation
	
    internal override void EnterState()
    {
        base.EnterState();
        // Cleared on every entry so that a quit requested during an earlier visit does not send
        // this state straight to quit.
        quitRequested = false;
        
        // The menu game mode is looked up again on each entry and this state is pushed on its
        // stack; ExitState pops it, so entries and exits must stay paired.
        gameMode = ServiceLocator<GameContext>.Instance.GameModes.FindGameModeOfType<BKMenuGameMode>();
        if( gameMode != null )
            gameMode.PushState( this );
    }
    
    internal override int  UpdateState()
    {
		if( quitRequested )
		{
			// 1003 is the quit state's id; a QuitGame event only sets a flag, and the switch
			// happens on the next update.
			return 1003;
		}
		return base.UpdateState();
    }
    
    internal override void ExitState()
    {
        base.ExitState();
				
		if( gameMode != null )
			gameMode.PopState( this );
    }
	
	/// <summary>
	/// Handles the events.
	/// </summary>
    protected override void RegisterForEvents()
    {
		base.RegisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe( BKEventType.Back, OnBackButtonPressed );
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe( BKEventType.QuitGame, OnQuitRequested );
    }
    
	/// <summary>
	/// Handles the events.
	/// </summary>
    protected override void UnregisterForEvents()
    {
		base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( BKEventType.Back, OnBackButtonPressed );
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( BKEventType.QuitGame, OnQuitRequested );
    }
    #endregion AGameState implementation
    
    #region Callbacks
    
	/// <summary>
	/// Handles the back button being pressed.
	/// </summary>
    protected virtual void OnBackButtonPressed( BKEventParameter args )
    {
        // If no menu game mode was found on entry, Back is ignored.
        if( gameMode )
            gameMode.PopOutOfGame();
    }
    
	/// <summary>
	/// Handles the game being exited.
	/// </summary>
    internal virtual void OnQuitRequested( BKEventParameter a )
    {
        quitRequested = true;
    }
    
    #endregion Callbacks
}
