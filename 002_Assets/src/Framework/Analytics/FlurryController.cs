using UnityEngine;

/// <summary>
/// The game's analytics (Flurry). Stand-in: the events are logged, nothing is sent.
/// </summary>
static class FlurryController
{
    internal static void LogDryEvent(string eventName)
    {
        Debug.Log("[Flurry] " + eventName);
    }
}
