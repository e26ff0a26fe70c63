using System.Collections.Generic;
using UnityEngine;
using Core;
/// <summary>
/// Specificities of the store menu state.
/// </summary>
class BKStoreState : BKMenuState
{

    #region Properties

    internal override int StateId
    {
        get { return 1005; }
    }
    #endregion Properties
    
    #region Methods
	
	/// <summary>
	/// Gets all the packages of the store.
	/// </summary>
    internal List<Package> packages = null;
    private StorePanel storePanel;

    #endregion Methods

    #region AGameState implementation
    
    internal override void EnterState()
    {
        base.EnterState();
        packages = new List<Package>();
        storePanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanelInstance("StorePanel") as StorePanel;
    
		
        foreach (var item in ServiceLocator<GameContext>.Instance.storeManager.listPackage)
        {
            packages.Add(item.Value);
        }
        
        storePanel.SetPackages(packages);
        storePanel.ShowCurrency(Currencies.CurrencyKind.Coins, ServiceLocator<GameContext>.Instance.storeManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()).ToString());
        storePanel.ShowCurrency(Currencies.CurrencyKind.Gems, ServiceLocator<GameContext>.Instance.storeManager.GetCredit(Currencies.CurrencyKind.Gems.ToString()).ToString());
    }
    #endregion AGameState implementation
    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener(NativeEvents.NativeEventType.NativePopupShown.ToString(), OnNativePopupShown);
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener(NativeEvents.NativeEventType.NativePopupHidden.ToString(), OnNativePopupHidden);
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener(NativeEvents.NativeEventType.PackageBought.ToString(), OnPackageBought);
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener(NativeEvents.NativeEventType.CreditChange.ToString(), OnCreditChange);
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener( BKEventType.PackageUpdated, OnPackageUpdated );
        ServiceLocator<GameContext>.Instance.eventManager.AddEventListener( "Purchase", OnPurchase );
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener(NativeEvents.NativeEventType.NativePopupShown.ToString(), OnNativePopupShown);
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener(NativeEvents.NativeEventType.NativePopupHidden.ToString(), OnNativePopupHidden);
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener(NativeEvents.NativeEventType.PackageBought.ToString(), OnPackageBought);
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener(NativeEvents.NativeEventType.CreditChange.ToString(), OnCreditChange);
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener( BKEventType.PackageUpdated, OnPackageUpdated );
        ServiceLocator<GameContext>.Instance.eventManager.RemoveEventListener( "Purchase", OnPurchase );
    }

    private void OnNativePopupShown(BKEventParameter a_args)
    {
    }

    private void OnNativePopupHidden(BKEventParameter a_args)
    {
    }

    private void OnPackageBought(BKEventParameter a_args)
    {
        storePanel.ShowStatus("PackageBought!");
    }

    private void OnCreditChange(BKEventParameter a_args)
    {
        storePanel.ShowCurrency(Currencies.CurrencyKind.Coins, ServiceLocator<GameContext>.Instance.storeManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()).ToString());
        storePanel.ShowCurrency(Currencies.CurrencyKind.Gems, ServiceLocator<GameContext>.Instance.storeManager.GetCredit(Currencies.CurrencyKind.Gems.ToString()).ToString());
    }

    private void OnPackageUpdated(BKEventParameter a_args)
    {
        storePanel.ShowStatus("PackageUpdated!");
    }
	
	private void OnPurchase( BKEventParameter a_args )
	{
		Package package = ServiceLocator<GameContext>.Instance.storeManager.GetPackageInfo( a_args.value );
		
		if( package == null )
			return;
			
		ServiceLocator<GameContext>.Instance.storeManager.BuyPackage( package, Currencies.CurrencyKind.Money );
	}
}
