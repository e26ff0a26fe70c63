using UnityEngine;
using Core;

/// <summary>
/// Specificities of the quit menu state.
/// </summary>
class BKQuitState : BKMenuState
{
    #region Properties
    
    internal override int StateId
    {
        get { return 1003; }
    }
    #endregion Properties

    #region Methods
    
    /// <summary>
    /// Quitting has been asked (QuitGame, or Back with no state to go back to): the game quits.
    /// </summary>
    internal override void EnterState()
    {
        base.EnterState();
        // Entering this state quits at once; the argument is null because the override below never
        // reads it.
        OnQuitRequested(null);
    }
    
    protected override void RegisterForEvents()
    {
		base.RegisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe( BKEventType.QuitGame, OnQuitRequested );
    }
    
    protected override void UnregisterForEvents()
    {
		base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( BKEventType.QuitGame, OnQuitRequested );
    }
    #endregion Methods
    
    #region Callbacks
    
    /// <summary>
    /// Replaces the base flag setting, so a QuitGame event here quits the application instead of
    /// asking again for state 1003.
    /// </summary>
    internal override void OnQuitRequested( BKEventParameter a )
    {
        Application.Quit();
    }
    
    #endregion Callbacks
}
