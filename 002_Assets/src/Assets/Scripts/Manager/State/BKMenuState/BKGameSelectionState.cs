/*
 * Menu state 1001 for picking a game mode. Besides the back and quit handling it inherits from
 * BKMenuState, it turns carousel previous and next events into scroll calls on the first
 * GameModeSelectionPanel instance. Handlers are added in RegisterForEvents and removed in
 * UnregisterForEvents with the same delegates, so the two lists must be changed together.
 */
using UnityEngine;
using Core;

/// <summary>
/// Specificities of the game selection menu state.
/// </summary>
class BKGameSelectionState : BKMenuState
{
    #region Properties
    
    internal override int StateId
    {
        get { return 1001; }
    }    
    #endregion Properties
 
 
    #region Methods
        
    protected override void RegisterForEvents()
    {
		base.RegisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.CarouselPrevious, OnCarouselPreviousPressed);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.CarouselNext, OnCarouselNextPressed);
    }
    
    protected override void UnregisterForEvents()
    {
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.CarouselPrevious, OnCarouselPreviousPressed);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.CarouselNext, OnCarouselNextPressed);
    }
    #endregion Methods
    
    #region Callbacks
    
    internal virtual void OnCarouselPreviousPressed( BKEventParameter a )
    {
        // Only the first instance returned by the panel manager is scrolled, and the event
        // parameter is ignored.
        ServiceLocator<GameContext>.Instance.panelManager.GetPanelInstancesOfType<GameModeSelectionPanel>()[ 0 ].ScrollPrevious();
    }
    
    internal virtual void OnCarouselNextPressed( BKEventParameter a )
    {
        ServiceLocator<GameContext>.Instance.panelManager.GetPanelInstancesOfType<GameModeSelectionPanel>()[ 0 ].ScrollNext();
    }
    
    #endregion Callbacks
}
