/*
 * Network-checked button whose click override simply defers to BKNetworkButton.
 */
using UnityEngine;

internal class BKAdsButton : BKNetworkButton {
    override protected void PerformClick() {
        base.PerformClick();
    }
}
