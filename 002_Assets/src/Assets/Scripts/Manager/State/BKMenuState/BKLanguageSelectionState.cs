/*
 * Menu state 1000 where the player picks a language from a carousel. Carousel events scroll the
 * first LanguageSelectionPanel instance. A Next event carries the chosen key in its string
 * parameter; that key becomes both the Localization language and the profile's languageKey as the
 * state moves to its out state.
 */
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
    
    /// <summary>
    /// Cleared on the first read of NeedsLanguageSelection, so that property returns true at most
    /// once per instance. With an empty languageKey, the first read gives true and every later read
    /// gives false.
    /// </summary>
    bool _isFirstCheck = true;
    internal override bool NeedsLanguageSelection
    {
        get
        {
            if( _isFirstCheck )
            {
                _isFirstCheck = false;
                SaveData profileData = ServiceLocator<GameContext>.Instance.Profiles.GetValue();
                if( string.IsNullOrEmpty( profileData.languageKey ) )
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
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe( BKEventType.Next, OnLanguageSelected );
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe( BKEventType.CarouselPrevious, OnCarouselPrevious );
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe( BKEventType.CarouselNext, OnCarouselNext );
    }
    
    protected override void UnregisterForEvents()
    {
		base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( BKEventType.Next, OnLanguageSelected );
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( BKEventType.CarouselPrevious, OnCarouselPrevious );
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( BKEventType.CarouselNext, OnCarouselNext );
    }
    #endregion Methods
    
    #region Callbacks

    internal void OnLanguageSelected( BKEventParameter a )
    {
		GoToState(OutState.StateId);
		// The same string serves as the Localization language and as the stored key, so the values
		// the panel sends must be language names Localization accepts.
		Localization.language = a.stringParameter;
        SaveData profileData = ServiceLocator<GameContext>.Instance.Profiles.GetValue();
        profileData.languageKey = a.stringParameter;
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
