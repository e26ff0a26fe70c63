using System;
using System.Collections.Generic;

namespace Core
{
	/// <summary>
	/// The bridge between PurchaseService and the native in-app billing plug-in (BillingPlugin): connects to it,
	/// lists the products asked for as the game's InAppProductData (price unknown until the store gives it), and
	/// reports the plug-in's answers to purchases (PurchaseSucceeded / PurchaseErrored) and restores (each owned
	/// product as PurchaseSucceeded, then Restored).
	/// </summary>
	internal class StoreBridge
	{
		internal delegate void Callback();
		internal delegate void StringCallback(string productID);
		internal delegate void ErrorCallback(string productID, string error);

		internal event Action<List<InAppProductData>> ProductListReceived;
		internal event Callback Connected;
		internal event Callback Disconnected;
		internal event Callback Restored;
		internal event Callback RestoreFailed;
		internal event Callback InitializeFailed;
		internal event StringCallback PurchaseSucceeded;
		internal event ErrorCallback PurchaseErrored;

		internal bool IsInitialized { get; private set; }

		internal void Connect()
		{
			IsInitialized = BillingPlugin.Connect();
			if (IsInitialized && Connected != null)
			{
				Connected();
			}
			else if (!IsInitialized && InitializeFailed != null)
			{
				InitializeFailed();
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
			string error;
			if (BillingPlugin.Purchase(productID, out error))
			{
				if (PurchaseSucceeded != null)
				{
					PurchaseSucceeded(productID);
				}
			}
			else if (PurchaseErrored != null)
			{
				PurchaseErrored(productID, error);
			}
		}

		internal void RestorePurchases()
		{
			foreach (string productID in BillingPlugin.GetOwnedProducts())
			{
				if (PurchaseSucceeded != null)
				{
					PurchaseSucceeded(productID);
				}
			}
			if (Restored != null)
			{
				Restored();
			}
		}
	}
}
