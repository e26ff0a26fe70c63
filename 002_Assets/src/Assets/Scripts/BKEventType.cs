using UnityEngine;

/// <summary>
/// Event codes used for notifying certain code 
/// modules that an event has taken place
/// </summary>
public enum BKEventType
{
    /// <summary>
    /// None lies below the numbered range. Codes after Custom count up from 1 in declaration order,
    /// so inserting a member renumbers every later one.
    /// </summary>
    None = -1,
    Custom = 0,
    TogglePause,
    Back,
    Next,
    QuitGame,
    PlayAgain,
    UILoadingComplete,
    GMLoadingComplete,
    PanelTransitionOutComplete,
    PanelTransitionInComplete,
    CarouselPrevious,
    CarouselNext,
    PanelHiden,
    PanelShown,
    Mute,
    Unmute,
    ShowPanel,
    HidePanel,
    DismissCurrentPopup,
    Continue,
    Skip,
    RequestGameMode,
    GoTo,
    AchievementUnlocked,
    AchievementClaimed,
    PackageUpdated,
    BackToMenu,
    Confirm,
    Decline, 
    WorldFloatingTextDetroyed,
    UIFloatingTextDestroyed,
	LevelSelected,
	RestorePurchase
};
