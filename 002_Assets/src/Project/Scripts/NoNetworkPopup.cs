using Core;

class NoNetworkPopup : BKPopup
{
    internal override void ApplyData(PopupRequest c)
    {
        // we dont need to detect change in input ever
    }

    internal static void ShowPopup()
    {
        if (!isFlagSet)
        {
            PopupRequest dataChanged = new PopupRequest();
            dataChanged.PopupToOpen = "NoNetworkPopup";
            ServiceLocator<GameContext>.Instance.Popups.RequirePopup(dataChanged);
            isFlagSet = true;
        }
    }

    // Once hidden, the popup may be asked for again.
    void OnDisable()
    {
        isFlagSet = false;
    }
}
