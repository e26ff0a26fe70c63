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
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener(BKEventType.CarouselPrevious, OnCarouselPreviousPressed);
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener(BKEventType.CarouselNext, OnCarouselNextPressed);
    }
    
    protected override void UnregisterForEvents()
    {
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener(BKEventType.CarouselPrevious, OnCarouselPreviousPressed);
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener(BKEventType.CarouselNext, OnCarouselNextPressed);
    }
    #endregion Methods
    
    #region Callbacks
    
    internal virtual void OnCarouselPreviousPressed( BKEventParameter a )
    {
        ServiceLocator<GameContext>.Instance.panelManager.GetPanelInstancesOfType<GameModeSelectionPanel>()[ 0 ].ScrollPrevious();
    }
    
    internal virtual void OnCarouselNextPressed( BKEventParameter a )
    {
        ServiceLocator<GameContext>.Instance.panelManager.GetPanelInstancesOfType<GameModeSelectionPanel>()[ 0 ].ScrollNext();
    }
    
    #endregion Callbacks
}
