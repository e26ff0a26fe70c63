/*
 * Serves as the shared base for menu states: on entry it binds the common menu panel and the
 * current profile, clears every request flag and shows the coin balance. Menu events from the
 * event manager are handled in one of two ways. Navigation handlers only raise a flag, which
 * UpdateState polls and turns into a state id, while store handlers act at once. A real-money
 * purchase shows a loading popup that is hidden either by a 20-second timeout coroutine or by the
 * package-bought and native-popup-hidden events, with buyTimeoutCoroutine shared between those
 * paths so the timer can be cancelled.
 */
using UnityEngine;

internal abstract class AFitFlapMenuState : BKMenuState
{
    /// <summary>
    /// Each request flag is raised by an event handler and consumed by UpdateState, which returns
    /// the matching state id on its next poll; EnterState clears them all.
    /// </summary>
    internal bool ReservedFlagOne;

    internal bool LevelSelectionRequested;

    internal bool AvatarSelectionRequested;

    internal bool CreditsRequested;

    internal bool SettingsRequested;

    internal bool HelpRequested;

    internal bool FacebookRequested;

    internal bool WallOfferRequested;

    internal bool LeaderboardRequested;

    internal bool ReservedFlagTwo;

    internal bool ReservedFlagThree;

    protected Core.PlayerProfile profile;

    protected MenuCommonPanel commonPanel;

    private MenuLoadingPopup loadingPopup;

    /// <summary>
    /// Handle of the running purchase timeout, or null when none runs; it is kept so
    /// StopLoadingPopUp can cancel the timer when a completion event arrives first.
    /// </summary>
    private Coroutine buyTimeoutCoroutine;

    /// <summary>
    /// When true, entering the state opens the telescopic bar of the common panel, and when false
    /// it closes it, so a derived state chooses by setting this before EnterState runs.
    /// </summary>
    public bool isUsingTelescopicMenu = true;

    protected AFitFlapMenuState()
    {
    }

    internal override void EnterState()
    {
        base.EnterState();
        // The common panel and profile are fetched on every entry; OnCreditChange and both buy
        // handlers use commonPanel, so they depend on the state having been entered.
        commonPanel = Core.ServiceLocator<Core.GameContext>.Instance.panelManager.GetPanel("MenuCommonPanel") as MenuCommonPanel;
        profile = Core.ServiceLocator<Core.GameContext>.Instance.Profiles.GetValue();
        if (isUsingTelescopicMenu)
        {
            commonPanel.telescopicBar.Open();
        }
        else
        {
            commonPanel.telescopicBar.Close();
        }

        // Flags are cleared on each entry so a request raised during an earlier visit cannot
        // trigger a transition as soon as the state is entered again.
        ReservedFlagOne = false;
        LevelSelectionRequested = false;
        AvatarSelectionRequested = false;
        CreditsRequested = false;
        SettingsRequested = false;
        HelpRequested = false;
        FacebookRequested = false;
        WallOfferRequested = false;
        LeaderboardRequested = false;
        ReservedFlagTwo = false;
        ReservedFlagThree = false;
        // Coin credit is looked up by the enum member's name string, the same key OnCreditChange
        // and OnBuyWithCoins use, so the displayed count matches the balance that purchases are
        // checked against.
        commonPanel.SetFlapsCount(Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.GetCredit(System.Enum.GetName(typeof(Core.Currencies.CurrencyKind), Core.Currencies.CurrencyKind.Coins)));
    }

    /// <summary>
    /// Checks the flags in a fixed priority order and returns the first match, otherwise defers to
    /// the base state. For example, if CreditsRequested and SettingsRequested are both set before a
    /// poll, 1002 is returned and the settings flag stays raised until the next EnterState clears
    /// it.
    /// </summary>
    internal override int UpdateState()
    {
        if (CreditsRequested)
        {
            return 1002;
        }

        if (FacebookRequested)
        {
            return 1004;
        }

        if (LevelSelectionRequested)
        {
            return 3003;
        }

        if (AvatarSelectionRequested)
        {
            return 3002;
        }

        if (WallOfferRequested)
        {
            return 3007;
        }

        if (LeaderboardRequested)
        {
            return 3009;
        }

        if (HelpRequested)
        {
            return 1;
        }

        if (SettingsRequested)
        {
            // 1006 is the StateId of FitFlapSettingsState.
            return 1006;
        }

        return base.UpdateState();
    }

    protected override void RegisterForEvents()
    {
        // Each subscription here has a matching Unsubscribe in UnregisterForEvents; adding a
        // handler to one list without the other leaves it attached after the state is left.
        base.RegisterForEvents();
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe(BKEventType.Next, OnNext);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("ShowCredits", OnShowCredits);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("CreditChange", OnCreditChange);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("ShowFacebook", OnShowFacebook);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("Settings", OnSettings);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("Help", OnHelp);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("Leaderboard", OnLeaderboard);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("MoreFlaps", OnMoreFlaps);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("Achievements", OnAchievements);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("LevelSelection", OnLevelSelection);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("AvatarSelection", OnAvatarSelection);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("Cancel", OnCancel);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("GooglePlaySignIn", OnGooglePlaySignIn);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("CloseAndMoreFlaps", OnCloseAndMoreFlaps);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("AskTuto", OnAskTutorial);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("CloseTuto", OnCloseTutorial);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("MoreGame", OnMoreGame);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe(System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.PackageBought), OnPackageBought);
        // PackageBought has two subscribers: OnPackageBought records the purchase, and
        // StopLoadingPopUp cancels the timeout and hides the loading popup.
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe(System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.PackageBought), StopLoadingPopUp);
        // Hiding a native popup also ends the wait, so the loading popup does not stay up for the
        // full timeout once that popup is gone.
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe(
            System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.NativePopupHidden),
            StopLoadingPopUp);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("RestorePurchase", OnRestorePurchase);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("BuyWithCoins", OnBuyWithCoins);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("BuyWithRealMoney", OnBuyWithRealMoney);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("NoNetwork", OnNoNetwork);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe(BKEventType.Next, OnNext);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("ShowCredits", OnShowCredits);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("CreditChange", OnCreditChange);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("ShowFacebook", OnShowFacebook);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("Settings", OnSettings);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("Help", OnHelp);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("Leaderboard", OnLeaderboard);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("MoreFlaps", OnMoreFlaps);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("Achievements", OnAchievements);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("LevelSelection", OnLevelSelection);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("AvatarSelection", OnAvatarSelection);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("Cancel", OnCancel);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("GooglePlaySignIn", OnGooglePlaySignIn);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("CloseAndMoreFlaps", OnCloseAndMoreFlaps);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("AskTuto", OnAskTutorial);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("CloseTuto", OnCloseTutorial);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("MoreGame", OnMoreGame);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe(System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.PackageBought), OnPackageBought);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe(
            System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.PackageBought),
            StopLoadingPopUp);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe(
            System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.NativePopupHidden),
            StopLoadingPopUp);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("RestorePurchase", OnRestorePurchase);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("BuyWithCoins", OnBuyWithCoins);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("BuyWithRealMoney", OnBuyWithRealMoney);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("NoNetwork", OnNoNetwork);
    }

    internal void OnMoreGame(BKEventParameter parameter)
    {
        // Only unlocks the MoreGame achievement; no request flag is raised, so no transition
        // follows.
        bool unlocked = Core.ServiceLocator<Core.GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.MoreGame);
    }

    internal void OnCloseAndMoreFlaps(BKEventParameter parameter)
    {
        // The current popup is dismissed first, then OnMoreFlaps is reused with a null parameter,
        // which it never reads.
        Core.ServiceLocator<Core.GameContext>.Instance.panelManager.DismissCurrentPopup();
        OnMoreFlaps(null);
    }

    internal void OnGooglePlaySignIn(BKEventParameter parameter)
    {
        ToastPopup.Show("Try to Log In", 2f, false);
    }

    private void OnSignInHandler(bool result)
    {
    }

    internal virtual void OnCloseTutorial(BKEventParameter parameter)
    {
        Core.ServiceLocator<Core.GameContext>.Instance.panelManager.HidePanel("MenuTutorialPanel");
        // Firing Next after hiding the tutorial reaches OnNext, which does nothing in this base
        // class and is virtual so a derived state can react.
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.FireEvent(BKEventType.Next);
    }

    internal virtual void OnAskTutorial(BKEventParameter parameter)
    {
        Core.ServiceLocator<Core.GameContext>.Instance.panelManager.HidePanel("MenuModeSelectionPopup");
        var tutorialPanel = Core.ServiceLocator<Core.GameContext>.Instance.panelManager.ShowPanel("MenuTutorialPanel");
    }

    internal virtual void OnNext(BKEventParameter parameter)
    {
    }

    internal void OnShowCredits(BKEventParameter parameter)
    {
        CreditsRequested = true;
    }

    internal void OnShowFacebook(BKEventParameter parameter)
    {
        FacebookRequested = true;
    }

    internal void OnSettings(BKEventParameter parameter)
    {
        SettingsRequested = true;
    }

    internal void OnHelp(BKEventParameter parameter)
    {
        HelpRequested = true;
    }

    internal void OnLevelSelection(BKEventParameter parameter)
    {
        LevelSelectionRequested = true;
    }

    internal void OnAvatarSelection(BKEventParameter parameter)
    {
        AvatarSelectionRequested = true;
    }

    /// <summary>
    /// This handler and OnAchievements both raise WallOfferRequested and differ only in which tab
    /// of the wall offer panel is selected beforehand, so the panel opens on that tab once
    /// UpdateState returns 3007.
    /// </summary>
    internal void OnMoreFlaps(BKEventParameter parameter)
    {
        (Core.ServiceLocator<Core.GameContext>.Instance.panelManager.GetPanel("MenuWallOfferPanel") as MenuWallOfferPanel).SelectSecondTab();
        WallOfferRequested = true;
    }

    internal void OnAchievements(BKEventParameter parameter)
    {
        (Core.ServiceLocator<Core.GameContext>.Instance.panelManager.GetPanel("MenuWallOfferPanel") as MenuWallOfferPanel).SelectFirstTab();
        WallOfferRequested = true;
    }

    internal void OnLeaderboard(BKEventParameter parameter)
    {
        LeaderboardRequested = true;
    }

    internal void OnCancel(BKEventParameter parameter)
    {
        // Hides the panel named by the event's string parameter, so the sender must put a panel
        // name there.
        Core.ServiceLocator<Core.GameContext>.Instance.panelManager.HidePanel(parameter.stringParameter);
    }

    internal void OnCreditChange(BKEventParameter parameter)
    {
        commonPanel.SetFlapsCount(Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.GetCredit(System.Enum.GetName(typeof(Core.Currencies.CurrencyKind), Core.Currencies.CurrencyKind.Coins)));
    }

    /// <summary>
    /// Does nothing when the package is not purchasable. When coins are short it skips BuyPackage
    /// but still calls OnCoinPurchaseDone, so the panel is notified either way. Example: 50 coins
    /// against a cost of 80 buys nothing, while 80 or more coins buys the package and logs the
    /// store event.
    /// </summary>
    private void OnBuyWithCoins(BKEventParameter args)
    {
        Package package = Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.GetChildPackage(args.stringParameter);
        if (package.IsPurchasable(false))
        {
            if (Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.GetCredit(System.Enum.GetName(typeof(Core.Currencies.CurrencyKind), Core.Currencies.CurrencyKind.Coins))
                >= package.CoinsCost)
            {
                Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.BuyPackage(package, Core.Currencies.CurrencyKind.Coins);
                FlurryController.LogDryEvent("Dry_store_buy_" + package.DefaultName);
                commonPanel.OnCoinPurchaseDone();
            }
            else
            {
                commonPanel.OnCoinPurchaseDone();
            }
        }
    }

    /// <summary>
    /// A failed network, store readiness or product data check falls through to the no-network
    /// popup. A package that has product data but is not in Purchasable status returns without any
    /// popup.
    /// </summary>
    private void OnBuyWithRealMoney(BKEventParameter args)
    {
        Package package = Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.GetChildPackage(args.stringParameter);
        if (Core.ServiceLocator<Core.GameContext>.Instance.Connectivity.HasNetwork)
        {
            if (Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.IsReady)
            {
                if (package.productData != null)
                {
                    if (package.status == Package.EPackageStatus.Purchasable)
                    {
                        // The loading popup is shown once and cached; on later purchases the
                        // cached instance gets DisableContainer instead of a new ShowPanel call.
                        if (loadingPopup == null)
                        {
                            loadingPopup = Core.ServiceLocator<Core.GameContext>.Instance.panelManager.ShowPanel("MenuLoadingPopup") as MenuLoadingPopup;
                        }
                        else
                        {
                            loadingPopup.DisableContainer();
                        }

                        loadingPopup.ConfigureDescription("MENU_PURCHASE_POPUP_TITLE", "MENU_PURCHASE_POPUP_DESCRIPTION");
                        // The timeout is started and its handle stored before BuyPackage, so a
                        // PackageBought event raised during BuyPackage can already find and stop
                        // it.
                        buyTimeoutCoroutine = Core.ServiceLocator<Core.GameContext>.Instance.GetGameObjectManager().StartCoroutine(BuyTimeOut());
                        Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.BuyPackage(package, Core.Currencies.CurrencyKind.Money);
                    }

                    return;
                }
            }
        }

        NoNetworkPopup.ShowPopup();
    }

    private void OnNoNetwork(BKEventParameter args)
    {
        NoNetworkPopup.ShowPopup();
    }

    private void OnRestorePurchase(BKEventParameter parameter)
    {
        Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.RestorePurchase();
    }

    private System.Collections.IEnumerator BuyTimeOut()
    {
        // If no completion event arrives within 20 seconds, the loading popup is hidden anyway and
        // the handle cleared, so a later StopLoadingPopUp does not stop a finished coroutine.
        yield return new WaitForSeconds(20f);
        Core.ServiceLocator<Core.GameContext>.Instance.panelManager.HidePanel("MenuLoadingPopup");
        buyTimeoutCoroutine = null;
    }

    private void OnPackageBought(BKEventParameter args)
    {
        (this.gameMode as FitFlapMenuGameMode).HasBoughtPackage = true;
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.FireEvent("WeightUpdated");
    }

    private void StopLoadingPopUp(BKEventParameter args)
    {
        // The null check skips StopCoroutine when the timer has already ended or was never
        // started; the popup is hidden in both cases.
        if (buyTimeoutCoroutine != null)
        {
            Core.ServiceLocator<Core.GameContext>.Instance.GetGameObjectManager().StopCoroutine(buyTimeoutCoroutine);
        }

        buyTimeoutCoroutine = null;
        Core.ServiceLocator<Core.GameContext>.Instance.panelManager.HidePanel("MenuLoadingPopup");
    }
}
