using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// Billing stand-in: takes the place of the native in-app purchase bridge (Google Play billing) that
	/// PurchaseService talks to. It is kept in the game because its product list is made of the game's
	/// InAppProductData. It connects at once and lists the products asked for (price unknown), but answers every
	/// purchase unpaid (PurchaseErrored) and restores nothing. Only a test's own call to SimulatePurchaseForTest
	/// may make a product owned.
	/// </summary>
	internal class StoreBridge
	{
		internal delegate void Callback();
		internal delegate void StringCallback(string productID);
		internal delegate void ErrorCallback(string productID, string error);

		#region Private members
		private static StoreBridge s_lastBridge;
		#endregion

		internal event Action<List<InAppProductData>> ProductListReceived;
		internal event Callback Connected;
		internal event Callback Disconnected;
		internal event Callback Restored;
		internal event Callback RestoreFailed;
		internal event Callback InitializeFailed;
		internal event StringCallback PurchaseSucceeded;
		internal event ErrorCallback PurchaseErrored;

		internal bool IsInitialized { get; private set; }

		internal StoreBridge()
		{
			s_lastBridge = this;
		}

		internal void Connect()
		{
			IsInitialized = true;
			if (Connected != null)
			{
				Connected();
			}
		}

		internal void RequestProducts(string[] productIDs)
		{
			List<InAppProductData> products = new List<InAppProductData>();
			foreach (string productID in productIDs)
			{
				products.Add(new InAppProductData(productID, productID, "$-.--", string.Empty));
			}
			if (ProductListReceived != null)
			{
				ProductListReceived(products);
			}
		}

		internal void Purchase(string productID)
		{
			Debug.Log("[StoreBridge] purchase of " + productID + " not paid (billing stand-in)");
			if (PurchaseErrored != null)
			{
				PurchaseErrored(productID, "not paid");
			}
		}

		internal void RestorePurchases()
		{
			Debug.Log("[StoreBridge] restore: nothing was bought (billing stand-in)");
			if (Restored != null)
			{
				Restored();
			}
		}

		/// <summary>
		/// For tests only: the last created bridge reports the product as bought.
		/// </summary>
		internal static void SimulatePurchaseForTest(string productID)
		{
			if (s_lastBridge != null && s_lastBridge.PurchaseSucceeded != null)
			{
				s_lastBridge.PurchaseSucceeded(productID);
			}
		}
	}
}
