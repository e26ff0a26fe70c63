using Core;

/// <summary>
/// Tells the player the chosen character must be bought first.
/// </summary>
class BuyCharacterPopUp : BKPopup
{
    internal static void Show()
    {
        PopupRequest request = new PopupRequest();
        request.PopupToOpen = "BuyCharacterPopUp";
        ServiceLocator<GameContext>.Instance.Popups.RequirePopup(request);
    }

    internal override void ApplyData(PopupRequest e)
    {
        // nothing to fill: the popup's text is fixed
    }
}
