// Stand-in for the native in-app billing plug-in (Google Play billing) that the game's StoreBridge talks to. It
// connects at once and owns nothing: every purchase is answered unpaid and a restore finds nothing. Only a test's
// own call to SetOwned makes a product owned (then buying or restoring it succeeds).
using System.Collections.Generic;
using UnityEngine;

public static class BillingPlugin
{
	static readonly List<string> s_owned = new List<string>();

	public static bool Connect()
	{
		return true;
	}

	// True if the product is paid for; else false with the error.
	public static bool Purchase(string productId, out string error)
	{
		error = s_owned.Contains(productId) ? null : "not paid";
		Debug.Log("[Billing] purchase of " + productId + ": " + (error ?? "paid"));
		return error == null;
	}

	public static string[] GetOwnedProducts()
	{
		Debug.Log("[Billing] restore: " + s_owned.Count + " owned");
		return s_owned.ToArray();
	}

	// For tests only.
	public static void SetOwned(string productId, bool owned)
	{
		s_owned.Remove(productId);
		if (owned)
			s_owned.Add(productId);
	}
}
