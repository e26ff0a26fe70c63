/*
 * Menu state 1005 that fills the store panel and keeps it current. EnterState rebuilds the
 * packages list from the store data manager, passes it to the panel named StorePanel and shows the
 * coin and gem balances. Native store events and local events then update the panel: credit
 * changes redraw both balances, bought or updated packages show a status text, and a Purchase
 * event buys the child package named by its string with the Money currency kind.
 */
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
        // A fresh list on each entry keeps packages from a previous visit out of the panel; the
        // order follows the enumeration of listPackage.
        packages = new List<Package>();
        storePanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("StorePanel") as StorePanel;
    
		
        foreach (var item in ServiceLocator<GameContext>.Instance.StoreDatasManager.listPackage)
        {
            packages.Add(item.Value);
        }
        
        storePanel.SetPackages(packages);
        // GetCredit is keyed by the currency name, so the enum value's ToString is passed in and
        // the result is shown as text.
        storePanel.ShowCurrency(Currencies.CurrencyKind.Coins, ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()).ToString());
        storePanel.ShowCurrency(Currencies.CurrencyKind.Gems, ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Gems.ToString()).ToString());
    }
    #endregion AGameState implementation
    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        // Native events are subscribed under their enum name as a string key, and Unsubscribe must
        // use the same string to remove them.
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(NativeEvents.NativeEventType.NativePopupShown.ToString(), OnNativePopupShown);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(NativeEvents.NativeEventType.NativePopupHidden.ToString(), OnNativePopupHidden);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(NativeEvents.NativeEventType.PackageBought.ToString(), OnPackageBought);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(NativeEvents.NativeEventType.CreditChange.ToString(), OnCreditChange);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe( BKEventType.PackageUpdated, OnPackageUpdated );
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe( "Purchase", OnPurchase );
    }
    
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(NativeEvents.NativeEventType.NativePopupShown.ToString(), OnNativePopupShown);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(NativeEvents.NativeEventType.NativePopupHidden.ToString(), OnNativePopupHidden);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(NativeEvents.NativeEventType.PackageBought.ToString(), OnPackageBought);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(NativeEvents.NativeEventType.CreditChange.ToString(), OnCreditChange);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( BKEventType.PackageUpdated, OnPackageUpdated );
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( "Purchase", OnPurchase );
    }

    /// <summary>
    /// Subscribed but with an empty body, so native popup events change nothing in this state.
    /// </summary>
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
        // Same redraw as in EnterState; both balances are read again rather than taken from the
        // event parameter.
        storePanel.ShowCurrency(Currencies.CurrencyKind.Coins, ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()).ToString());
        storePanel.ShowCurrency(Currencies.CurrencyKind.Gems, ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Gems.ToString()).ToString());
    }

    private void OnPackageUpdated(BKEventParameter a_args)
    {
        storePanel.ShowStatus("PackageUpdated!");
    }
	
	private void OnPurchase( BKEventParameter a_args )
	{
		// The event's string parameter names the package. When no child package matches, the
		// handler returns and nothing is bought.
		Package package = ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage( a_args.stringParameter );
		
		if( package == null )
			return;
			
		ServiceLocator<GameContext>.Instance.StoreDatasManager.BuyPackage( package, Currencies.CurrencyKind.Money );
	}
}
