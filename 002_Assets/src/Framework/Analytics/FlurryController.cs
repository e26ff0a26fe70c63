// Stand-in for the Flurry analytics wrapper: events are logged to the console, nothing is sent.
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
