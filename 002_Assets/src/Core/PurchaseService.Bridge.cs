/*
 * Connects the purchase service to a native store bridge and turns the bridge's callbacks into the
 * service's own events. Initialize resets the known products and purchased IDs, attaches one
 * handler per bridge callback and connects. RequestProducts, Purchase and Restore then forward to
 * that bridge. Each handler updates the shared state (storeInitialized, the merged product list,
 * the purchased IDs) before raising its matching event, and raises an event only when it has
 * listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// The bridge half of PurchaseService: connects to the native store bridge, and turns its callbacks into the
	/// service's actions (products, purchase completed / failed, restore, init failure).
	/// </summary>
	internal partial class PurchaseService
	{
		internal void Initialize(StoreBridge bridge)
		{
			this.products = new List<InAppProductData>();
			this.purchasedProductIDs = new string[0];
			this.store = bridge;
			this.store.ProductListReceived += new Action<List<InAppProductData>>(this.HandleProductList);
			this.store.Connected += new StoreBridge.Callback(this.HandleConnected);
			this.store.Disconnected += new StoreBridge.Callback(this.HandleStoreEvent);
			this.store.Restored += new StoreBridge.Callback(this.HandleRestored);
			this.store.PurchaseSucceeded += new StoreBridge.StringCallback(this.HandleStoreEvent);
			this.store.PurchaseErrored += new StoreBridge.ErrorCallback(this.HandleError);
			this.store.RestoreFailed += new StoreBridge.Callback(this.HandleRestoreFailed);
			this.store.InitializeFailed += new StoreBridge.Callback(this.HandleInitializeFailed);
			// Handlers are attached before Connect, so the connection's callbacks already find
			// them in place.
			this.store.Connect();
		}

		internal void RequestProducts(string[] productIDs)
		{
			this.store.RequestProducts(productIDs);
		}

		internal void Purchase(string productID)
		{
			this.store.Purchase(productID);
		}

		internal void Restore()
		{
			this.store.RestorePurchases();
		}

		private void HandleProductList(List<InAppProductData> list)
		{
			foreach (InAppProductData product in list)
			{
				// A product already known by ID is replaced: known A and B plus received B and C
				// give A, B and C, with the new B.
				this.products.RemoveAll(known => known.ProductID == product.ProductID);
				this.products.Add(product);
			}
			if (this.ProductsReceived != null)
			{
				// Listeners get only the received list, not the merged one.
				this.ProductsReceived(list);
			}
		}

		private void HandleConnected()
		{
			this.storeInitialized = true;
			if (this.OnConnected != null)
			{
				this.OnConnected();
			}
		}

		/// <summary>
		/// Wired to Disconnected: marks the store as not connected.
		/// </summary>
		private void HandleStoreEvent()
		{
			this.storeInitialized = false;
			if (this.OnDisconnected != null)
			{
				this.OnDisconnected();
			}
		}

		private void HandleStoreEvent(string productID)
		{
			// An ID already recorded is not added twice, yet PurchaseCompleted still fires for it.
			if (Array.IndexOf(this.purchasedProductIDs, productID) < 0)
			{
				List<string> purchased = new List<string>(this.purchasedProductIDs);
				purchased.Add(productID);
				this.purchasedProductIDs = purchased.ToArray();
			}
			if (this.PurchaseCompleted != null)
			{
				this.PurchaseCompleted(productID);
			}
		}

		private void HandleError(string productID, string error)
		{
			Debug.Log("[PurchaseService] purchase of " + productID + " failed: " + error);
			if (this.PurchaseFailed != null)
			{
				this.PurchaseFailed(productID);
			}
		}

		private void HandleRestored()
		{
			if (this.OnRestored != null)
			{
				this.OnRestored();
			}
			if (this.RestoreCompleted != null)
			{
				this.RestoreCompleted();
			}
		}

		private void HandleRestoreFailed()
		{
			if (this.OnFailed != null)
			{
				this.OnFailed();
			}
		}

		private void HandleInitializeFailed()
		{
			this.storeInitialized = false;
			if (this.OnFailed != null)
			{
				// OnFailed is shared with a failed restore, while InitFailed marks the failure as
				// an init failure.
				this.OnFailed();
			}
			if (this.InitFailed != null)
			{
				this.InitFailed();
			}
		}
	}
}
