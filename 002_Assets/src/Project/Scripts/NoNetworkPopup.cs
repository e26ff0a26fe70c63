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
            dataChanged.mPopupName = "NoNetworkPopup";
            ServiceLocator<GameContext>.Instance.mObserver.notifyDataChanged(dataChanged);
            isFlagSet = false;
        }
    }
}
