/*
 * A scene component describing one content pack that can be bought or is pre-installed. It
 * registers itself with the game context's StoreDatasManager in Awake and unregisters in
 * OnDestroy. Its store-facing name, price and description fall back to inspector defaults until an
 * InAppProductData is assigned through the write-only InAppProductData property. Its status and
 * the Visible flag decide whether it counts as installed or purchasable. Unlock makes it visible
 * and forwards a value to each non-null AUnlockable in UnlockableContent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Package : MonoBehaviour	// Package
{
	[SerializeField]
	private string _stringPackageName = "myid";

	public string DefaultName;
	public string DefaultDescription = string.Empty;
	
	internal InAppProductData productData;

	public Package Parent;

	public List<AUnlockable> UnlockableContent = new List<AUnlockable>();

	public bool Visible = true;
	
	public EPackageStatus status;
	
	public int CoinsCost;
	public int GemCost;

	internal bool IsInstalledAndVisible
	{
		get
		{
			return ((this.status == EPackageStatus.PreInstalled) && this.Visible);
		}
	}
	
	internal bool IsPurchasableVisible
	{
		get
		{
			return (this.IsPurchasable(false) && this.Visible);
		}
	}

	/// <summary>
	/// With isByStore true only Purchasable qualifies; otherwise InternalPurchaseOnly packages also
	/// count, which is the case IsPurchasableVisible uses.
	/// </summary>
	internal bool IsPurchasable(bool isByStore)
	{
		if (isByStore)
		{
			return status == EPackageStatus.Purchasable;
		}
		else
		{
			return status == EPackageStatus.Purchasable || status == EPackageStatus.InternalPurchaseOnly;
		}
	}

	internal int GetCost(Core.Currencies.CurrencyKind type)
	{
		switch (type)
		{
			case Core.Currencies.CurrencyKind.Coins:
			{
				return CoinsCost;
			}
			case Core.Currencies.CurrencyKind.Gems:
			{
				return GemCost;
			}
		}
		// Any currency kind other than Coins or Gems costs 0.
		return 0;
	}

	internal enum Tier
	{
		Base,
		Premium
	}
	
	// Methods
	public static string ConvertLocalToStoreID(string a_localID)
	{
		// Strips the fixed local prefix and prepends the shared StorePrefix. With prefix "shop",
		// "pack1" becomes "shop.pack1"; with an empty prefix it becomes ".pack1".
		string store_id = a_localID.Replace("com.selmelix.dev.", string.Empty);
		return Core.PurchaseService.StorePrefix + "." + store_id;
	}
	
	public enum EPackageStatus
	{
		None,
		Purchasable,
		InternalPurchaseOnly,
		PreInstalled
	}
	
	// Properties
	
	public string StoreProductID
	{
		get
		{
			return ConvertLocalToStoreID(_stringPackageName);
		}
	}
	
	// The game package name
	public string PackageName
	{
		get
		{
			return _stringPackageName;
		}
	}
	
	// Latest available name
	public string StoreName
	{
		get
		{
			String defaultName = DefaultName;
			// Name precedence is the product data name, then DefaultName, then the store product
			// ID when DefaultName is empty.
			if (defaultName == string.Empty)
			{
				defaultName = StoreProductID;
			}
			if (productData != null) {
				defaultName = productData.Name;
			}
			return defaultName;
		}
	}
	
	// Latest available price
	public string StorePrice
	{
		get
		{
			// This fixed text is returned until product data is set.
			string defaultPrice = "$-.--";
			if (productData != null) {
				defaultPrice = productData.Price;
			}
			return defaultPrice;
		}
	}
	
	// Latest available description
	public string StoreDescription
	{
		get
		{
			string defaultDescription = DefaultDescription;
			if (productData != null) {
				defaultDescription = productData.Description;
			}
			return defaultDescription;
		}
	}
	
	public InAppProductData InAppProductData
	{
		set {
			this.productData = value;
		}
	}

	internal void Unlock(int value)
	{
		this.Visible = true;
		// Every entry gets the same value, and null entries in the list are skipped.
		if (UnlockableContent.Count > 0)
		{
			foreach(AUnlockable unit in UnlockableContent)
			{
				if(unit != null) unit.ApplyUnlock(value);
			}
		}
	}

	private void OnDestroy() {
		Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.Unregister(this);
	}

	private void Awake() {
		Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.Register(this);
	}
}
