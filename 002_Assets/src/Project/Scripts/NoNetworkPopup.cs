using Core;

class NoNetworkPopup : BKPopup
{
    internal override void ApplyData(PopupRequest request)
    {
        // we dont need to detect change in input ever
    }

    internal static void ShowPopup()
    {
        // The static flag drops repeated requests while the popup is up; OnDisable clears it.
        if (!noNetworkPopupShown)
        {
            PopupRequest request = new PopupRequest();
            request.PopupToOpen = "NoNetworkPopup";
            ServiceLocator<GameContext>.Instance.Popups.RequirePopup(request);
            noNetworkPopupShown = true;
        }
    }

    // Once hidden, the popup may be asked for again.
    void OnDisable()
    {
        noNetworkPopupShown = false;
    }
}
