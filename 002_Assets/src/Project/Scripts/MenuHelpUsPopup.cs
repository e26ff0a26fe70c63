using Core;

/// <summary>
/// The popup asking the player to help (rate, share) the game.
/// </summary>
class MenuHelpUsPopup : BKPopup
{
    internal override void ApplyData(PopupRequest request)
    {
        // the content of this popup is fixed
    }

    /// <summary>
    /// Asks the popup queue for this popup.
    /// </summary>
    internal static void Show()
    {
        PopupRequest request = new PopupRequest();
        request.PopupToOpen = "MenuHelpUsPopup";
        ServiceLocator<GameContext>.Instance.Popups.RequirePopup(request);
    }
}
