/*
 * Wraps a StoreBridge for in-app purchases and exposes Action events for product lists, purchases,
 * restores and init failures. It reports readiness only when the bridge exists and is initialized
 * and store settings are enabled. Constructing an instance sets the static StorePrefix that
 * Package.ConvertLocalToStoreID prepends to product IDs. When a bridge is set, the finalizer
 * removes this instance's handlers from eight StoreBridge events.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Core
{
	internal partial class PurchaseService
	{
		// Fields
		private StoreBridge store;
		private string[] purchasedProductIDs;
		private bool storeInitialized;
		public Action<List<InAppProductData>> ProductsReceived;
		public Action<string> PurchaseCompleted;
		public Action<string> PurchaseFailed;
		public Action RestoreCompleted;
		public Action InitFailed;
		internal StoreBridge.Callback OnConnected;
		internal StoreBridge.Callback OnDisconnected;
		internal StoreBridge.Callback OnRestored;
		internal StoreBridge.Callback OnFailed;
		private List<InAppProductData> products;

		//Properties
		internal bool IsReady
		{
			get
			{
				bool flag;
				// Readiness needs a non-null, initialized bridge and StoreSettings.IsEnabled; any
				// other case gives false.
				if ((this.store != null) && this.store.IsInitialized)
				{
					flag = ServiceLocator<GameContext>.Instance.StoreSettings.IsEnabled;
				}
				else
				{
					flag = false;
				}
				return flag;
			}
		}

		//Statics
		internal static string StorePrefix = string.Empty;

		// Methods
		internal PurchaseService(string prefix)
		{
			// The prefix is static, so the most recently constructed instance decides the prefix
			// for all store IDs.
			StorePrefix = prefix;
		}

		~PurchaseService()
		{
			// Without a bridge there are no handlers to detach.
			if (this.store == null)
			{
				return;
			}
			this.store.ProductListReceived -= new Action<List<InAppProductData>>(this.HandleProductList);
			this.store.Connected -= new StoreBridge.Callback(this.HandleConnected);
			// Disconnected and PurchaseSucceeded both route to HandleStoreEvent, through different
			// delegate types.
			this.store.Disconnected -= new StoreBridge.Callback(this.HandleStoreEvent);
			this.store.Restored -= new StoreBridge.Callback(this.HandleRestored);
			this.store.PurchaseSucceeded -= new StoreBridge.StringCallback(this.HandleStoreEvent);
			this.store.PurchaseErrored -= new StoreBridge.ErrorCallback(this.HandleError);
			this.store.RestoreFailed -= new StoreBridge.Callback(this.HandleRestoreFailed);
			this.store.InitializeFailed -= new StoreBridge.Callback(this.HandleInitializeFailed);
		}
	}
}
