// Stand-in for the Upsight (PlayHaven) SDK: ads and custom events. No ad is shown; each request is logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Upsight
{
	public static void init(string appToken, string appSecret, string gcmProjectNumber = null)
	{
		Debug.Log("[Upsight] init appToken=" + appToken + " gcmProjectNumber=" + gcmProjectNumber);
	}

	/// <summary>
	/// This stub only logs the request; the Upsight SDK fetches the placement's content and may
	/// show it.
	/// </summary>
	public static void sendContentRequest(string placementId, bool showsOverlayImmediately, bool shouldAnimate = true, Dictionary<string, object> dimensions = null)
	{
		Debug.Log("[Upsight] sendContentRequest placement=" + placementId + " showsOverlayImmediately=" + showsOverlayImmediately + " shouldAnimate=" + shouldAnimate + " dimensions=" + Describe(dimensions));
	}

	public static void reportCustomEvent(Dictionary<string, object> properties)
	{
		Debug.Log("[Upsight] reportCustomEvent " + Describe(properties));
	}

	static string Describe(Dictionary<string, object> values)
	{
		if (values == null) return "{}";
		return "{" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}";
	}
}
