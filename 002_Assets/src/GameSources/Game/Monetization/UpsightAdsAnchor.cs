/*
 * Sends an Upsight content request for the configured zone each time the object is enabled, and
 * skips it when the zone ID is null or empty.
 */
using UnityEngine;

class UpsightAdsAnchor : MonoBehaviour
{
	public string zoneID = string.Empty;

	public bool showsOverlayImmediately = true;

    public bool shouldAnimate = true;

    void OnEnable()
	{
        if(string.IsNullOrEmpty(this.zoneID) == false)
		    Upsight.sendContentRequest(this.zoneID, this.showsOverlayImmediately, this.shouldAnimate, null);
	}
}
