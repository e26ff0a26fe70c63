using Core;

/// <summary>
/// The loading overlay kept over the game while a game mode loads.
/// </summary>
class BKLoadingScreen : BKPanel
{
    /// <summary>
    /// What is known of the game mode being loaded or played.
    /// </summary>
    internal static GameModeInfo ModeInfo
    {
        get { return ServiceLocator<GameContext>.Instance.ModeInfo; }
    }

    /// <summary>
    /// The loading is over and the game enters: the overlay leaves with its hide transition.
    /// </summary>
    internal void SetTweenEnter()
    {
        Dismiss();
    }
}
