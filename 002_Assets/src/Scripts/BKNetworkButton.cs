/*
 * Button whose click shows a no-network popup and fires nothing while connectivity reports no
 * network.
 */
using UnityEngine;
using Core;

internal class BKNetworkButton : BKButton {

    override protected void PerformClick() {
        if (!ServiceLocator<GameContext>.Instance.Connectivity.HasNetwork) {
            NoNetworkPopup.ShowPopup();
            return;
        }

        base.PerformClick();
    }
}
