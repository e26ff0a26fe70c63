/*
 * When the object starts, sends a content request for the configured placement and then reports a
 * custom event built from a one-entry JSON literal. The request is skipped when the placement ID
 * is empty, but the event is reported either way.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayHavenAnnoucement : MonoBehaviour
{
    public string placementID = string.Empty;

    public bool showsOverlayImmediately = true;
    public bool shouldAnimate = true;

    void Start()
    {
        Request();
        Dictionary<string, object> customEvent = MiniJSON.Json
            .Deserialize("{\"access_settings\":1}")
                as Dictionary<string, object>;
        Upsight.reportCustomEvent(customEvent);
    }

    void Request()
    {
        if (placementID != string.Empty)
        {
            Upsight.sendContentRequest(placementID, showsOverlayImmediately, shouldAnimate, null);
        }
    }

}
