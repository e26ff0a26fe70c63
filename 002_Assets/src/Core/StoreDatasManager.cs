using System.Collections.Generic;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// The store and wallet: balances per currency key ("Coins", "Gems") kept in the current profile, the
	/// registered packages and their ownership, buying with coins or gems (spent for real) and with real money
	/// (through PurchaseService and its store bridge). Fires "CreditChange", "PackageBought", "NativePopupShown"
	/// and "NativePopupHidden".
	/// </summary>
	internal class StoreDatasManager
	{
		#region Private members
		private List<Package> m_packages = new List<Package>();
		private PurchaseService m_purchaseService;
		#endregion

		internal StoreDatasManager()
		{
			m_purchaseService = new PurchaseService("com.selmelix.fitflap");
			m_purchaseService.ProductsReceived += OnProductsReceived;
			m_purchaseService.PurchaseCompleted += OnPurchaseCompleted;
			m_purchaseService.PurchaseFailed += OnPurchaseFailed;
			m_purchaseService.RestoreCompleted += OnRestoreCompleted;
			m_purchaseService.Initialize(new StoreBridge());
		}

		/// <summary>
		/// Whether real-money purchases can be made.
		/// </summary>
		internal bool IsReady
		{
			get { return m_purchaseService.IsReady; }
		}

		/// <summary>
		/// The registered packages by package name.
		/// </summary>
		internal IEnumerable<KeyValuePair<string, Package>> listPackage
		{
			get
			{
				foreach (Package package in m_packages)
				{
					yield return new KeyValuePair<string, Package>(package.PackageName, package);
				}
			}
		}

		private PlayerProfile Profile
		{
			get { return ServiceLocator<GameContext>.Instance.Profiles.GetValue(); }
		}

		#region Packages
		/// <summary>
		/// Adds a package (once) and brings it up to date: asks the store for its product data and, if it is
		/// pre-installed or the profile owns it, unlocks its content. Registering again after changing the
		/// package's data updates it.
		/// </summary>
		internal void Register(Package package)
		{
			if (!m_packages.Contains(package))
			{
				m_packages.Add(package);
			}
			m_purchaseService.RequestProducts(new string[] { package.StoreProductID });
			if (IsPackageUnlocked(package))
			{
				Unlock(package, 0);
			}
		}

		internal void Unregister(Package package)
		{
			m_packages.Remove(package);
		}

		/// <summary>
		/// The registered package of that name (or store product id), null if there is none.
		/// </summary>
		internal Package GetChildPackage(string id)
		{
			foreach (Package package in m_packages)
			{
				if (package.PackageName == id)
				{
					return package;
				}
			}
			foreach (Package package in m_packages)
			{
				if (package.StoreProductID == id)
				{
					return package;
				}
			}
			return null;
		}

		/// <summary>
		/// Whether the package is pre-installed or owned by the profile.
		/// </summary>
		internal bool IsPackageUnlocked(Package package)
		{
			return package != null && (package.status == Package.EPackageStatus.PreInstalled || Profile.GamesPackages.ContainsKey(package.PackageName));
		}

		/// <summary>
		/// Whether the package (or asset) of that name is pre-installed or owned.
		/// </summary>
		internal bool IsAssetUnlocked(string id)
		{
			Package package = GetChildPackage(id);
			return package != null ? IsPackageUnlocked(package) : Profile.GamesPackages.ContainsKey(id);
		}

		/// <summary>
		/// Buys a package. With coins or gems: its cost is spent and its content unlocked; nothing changes if the
		/// package is not for sale, has no price in that currency or the balance is short. With money: the purchase goes to the store, which answers later.
		/// </summary>
		internal void BuyPackage(Package package, Currencies.CurrencyKind kind)
		{
			if (kind == Currencies.CurrencyKind.Money)
			{
				FireEvent(NativeEvents.NativeEventType.NativePopupShown, package.PackageName);
				m_purchaseService.Purchase(package.StoreProductID);
				return;
			}

			int cost = package.GetCost(kind);
			if (!package.IsPurchasable(false) || cost <= 0 || !Spend(kind.ToString(), cost))
			{
				return;
			}
			Unlock(package, cost);
			ServiceLocator<GameContext>.Instance.Profiles.Save();
			FireEvent(NativeEvents.NativeEventType.PackageBought, package.PackageName);
		}

		internal void RestorePurchase()
		{
			m_purchaseService.Restore();
		}

		/// <summary>
		/// Unlocks the package's content and records it as owned.
		/// </summary>
		private void Unlock(Package package, int moneySpent)
		{
			package.Unlock(moneySpent);
			package.status = Package.EPackageStatus.PreInstalled;
			if (!Profile.GamesPackages.ContainsKey(package.PackageName))
			{
				Profile.GamesPackages.Add(package.PackageName, new CharacterRecord(package.PackageName));
			}
		}
		#endregion

		#region Wallet
		internal int GetCredit(string currency)
		{
			int amount;
			Profile.Credits.TryGetValue(currency, out amount);
			return amount;
		}

		internal void AddCurrency(string currency, int amount)
		{
			Profile.Credits[currency] = GetCredit(currency) + amount;
			ServiceLocator<GameContext>.Instance.Profiles.Save();
			FireEvent(NativeEvents.NativeEventType.CreditChange, currency);
		}

		/// <summary>
		/// Takes the amount from the balance; refused (false, nothing changes) if the balance is short.
		/// </summary>
		internal bool Spend(string currency, int amount)
		{
			int credit = GetCredit(currency);
			if (amount < 0 || credit < amount)
			{
				return false;
			}
			Profile.Credits[currency] = credit - amount;
			ServiceLocator<GameContext>.Instance.Profiles.Save();
			FireEvent(NativeEvents.NativeEventType.CreditChange, currency);
			return true;
		}

		/// <summary>
		/// Creates the balance of a currency with the given amount if the wallet has none yet.
		/// </summary>
		internal void CreateInt(string currency, int amount)
		{
			if (!Profile.Credits.ContainsKey(currency))
			{
				AddCurrency(currency, amount);
			}
		}
		#endregion

		#region Store answers
		private void OnProductsReceived(List<InAppProductData> products)
		{
			foreach (InAppProductData product in products)
			{
				Package package = GetChildPackage(product.ProductID);
				if (package != null)
				{
					package.InAppProductData = product;
				}
			}
		}

		private void OnPurchaseCompleted(string productID)
		{
			Package package = GetChildPackage(productID);
			if (package != null)
			{
				Unlock(package, 0);
				ServiceLocator<GameContext>.Instance.Profiles.Save();
				FireEvent(NativeEvents.NativeEventType.PackageBought, package.PackageName);
			}
			FireEvent(NativeEvents.NativeEventType.NativePopupHidden, productID);
		}

		private void OnPurchaseFailed(string productID)
		{
			FireEvent(NativeEvents.NativeEventType.NativePopupHidden, productID);
		}

		private void OnRestoreCompleted()
		{
			FireEvent(NativeEvents.NativeEventType.NativePopupHidden, string.Empty);
		}
		#endregion

		private void FireEvent(NativeEvents.NativeEventType type, string value)
		{
			BKEventParameter parameter = new BKEventParameter();
			parameter.stringParameter = value;
			ServiceLocator<GameContext>.Instance.EventManager.FireEvent(type.ToString(), parameter);
		}
	}
}
