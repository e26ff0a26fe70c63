using UnityEngine;
using Core;

/// <summary>
/// Specificities of the language selection menu state.
/// </summary>
class BKLanguageSelectionState : BKMenuState
{
    #region Properties
    
    internal override int StateId
    {
        get { return 1000; }
    }
    
    bool _hasToSkip = true;
    internal override bool NeedsLanguageSelection
    {
        get
        {
            if( _hasToSkip )
            {
                _hasToSkip = false;
                SaveData profileData = ((Holder<PlayerProfile>)ServiceLocator<GameContext>.Instance.dataManager).GetProfileData();
                if( !string.IsNullOrEmpty( profileData.languageKey ) )
                    return true;
                
            }
            return false;
        }
    }
    #endregion Properties
    
    #region Methods
    
    protected override void RegisterForEvents()
    {
		base.RegisterForEvents();
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener( BKEventType.Next, OnLanguageSelected );
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener( BKEventType.CarouselPrevious, OnCarouselPrevious );
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener( BKEventType.CarouselNext, OnCarouselNext );
    }
    
    protected override void UnregisterForEvents()
    {
		base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener( BKEventType.Next, OnLanguageSelected );
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener( BKEventType.CarouselPrevious, OnCarouselPrevious );
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener( BKEventType.CarouselNext, OnCarouselNext );
    }
    #endregion Methods
    
    #region Callbacks

    internal void OnLanguageSelected( BKEventParameter a )
    {
		gotoState(OutState.StateId);
		Localization.language = a.value;
        SaveData profileData = ((Holder<PlayerProfile>)ServiceLocator<GameContext>.Instance.dataManager).GetProfileData();
        profileData.languageKey = a.value;
    }

    internal void OnCarouselPrevious( BKEventParameter a )
    {
        ServiceLocator<GameContext>.Instance.panelManager.GetPanelInstancesOfType<LanguageSelectionPanel>()[ 0 ].ScrollPrevious();
    }

    internal void OnCarouselNext( BKEventParameter a )
    {
        ServiceLocator<GameContext>.Instance.panelManager.GetPanelInstancesOfType<LanguageSelectionPanel>()[ 0 ].ScrollNext();
    }
    
    #endregion Callbacks
}
