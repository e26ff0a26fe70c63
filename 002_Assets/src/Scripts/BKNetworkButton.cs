using UnityEngine;
using Core;

internal class BKNetworkButton : BKButton {

    override protected void PerformClick() {
        if (!ServiceLocator<GameContext>.Instance.networkManager.isOnline) {
            NoNetworkPopup.ShowPopup();
            return;
        }

        base.PerformClick();
    }
}
