using UnityEngine;

internal abstract class AFitFlapMenuState : BKMenuState
{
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

    protected Core.PlayerProfile flapSettings;

    protected MenuCommonPanel commonPanel;

    private MenuLoadingPopup loadingPopup;

    private Coroutine buyTimeoutCoroutine;

    public bool isUsingTelescopicMenu = true;

    protected AFitFlapMenuState()
    {
    }

    internal override void EnterState()
    {
        base.EnterState();
        commonPanel = Core.ServiceLocator<Core.GameContext>.dej.blz.auw("MenuCommonPanel") as MenuCommonPanel;
        flapSettings = ((Core.Holder<Core.PlayerProfile>)Core.ServiceLocator<Core.GameContext>.dej.blw).__nca358758f6d27e6cf4527293() as Core.PlayerProfile;
        if (isUsingTelescopicMenu)
        {
            commonPanel.telescopicBar.cjm();
        }
        else
        {
            commonPanel.telescopicBar.cjn();
        }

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
        commonPanel.cdm(Core.ServiceLocator<Core.GameContext>.dej.bme.dlj(System.Enum.GetName(typeof(Core.Currencies.CurrencyKind), Core.Currencies.CurrencyKind.Coins)));
    }

    internal override int UpdateState2()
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
            return 1006;
        }

        return base.UpdateState2();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(BKEventType.Next, OnNext);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("ShowCredits", OnShowCredits);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("CreditChange", OnCreditChange);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("ShowFacebook", OnShowFacebook);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("Settings", OnSettings);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("Help", OnHelp);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("Leaderboard", OnLeaderboard);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("MoreFlaps", OnMoreFlaps);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("Achievements", OnAchievements);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("LevelSelection", OnLevelSelection);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("AvatarSelection", OnAvatarSelection);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("Cancel", OnCancel);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("GooglePlaySignIn", OnGooglePlaySignIn);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("CloseAndMoreFlaps", OnCloseAndMoreFlaps);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("AskTuto", OnAskTutorial);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("CloseTuto", OnCloseTutorial);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("MoreGame", OnMoreGame);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.PackageBought), OnPackageBought);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.PackageBought), StopLoadingPopUp);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(
            System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.NativePopupHidden),
            StopLoadingPopUp);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("RestorePurchase", OnRestorePurchase);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("BuyWithCoins", OnBuyWithCoins);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("BuyWithRealMoney", OnBuyWithRealMoney);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("NoNetwork", OnNoNetwork);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm(BKEventType.Next, OnNext);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("ShowCredits", OnShowCredits);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("CreditChange", OnCreditChange);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("ShowFacebook", OnShowFacebook);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("Settings", OnSettings);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("Help", OnHelp);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("Leaderboard", OnLeaderboard);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("MoreFlaps", OnMoreFlaps);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("Achievements", OnAchievements);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("LevelSelection", OnLevelSelection);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("AvatarSelection", OnAvatarSelection);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("Cancel", OnCancel);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("GooglePlaySignIn", OnGooglePlaySignIn);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("CloseAndMoreFlaps", OnCloseAndMoreFlaps);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("AskTuto", OnAskTutorial);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("CloseTuto", OnCloseTutorial);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("MoreGame", OnMoreGame);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm(System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.PackageBought), OnPackageBought);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm(
            System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.PackageBought),
            StopLoadingPopUp);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm(
            System.Enum.GetName(typeof(Core.NativeEvents.NativeEventType), Core.NativeEvents.NativeEventType.NativePopupHidden),
            StopLoadingPopUp);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("RestorePurchase", OnRestorePurchase);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("BuyWithCoins", OnBuyWithCoins);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("BuyWithRealMoney", OnBuyWithRealMoney);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("NoNetwork", OnNoNetwork);
    }

    internal void OnMoreGame(BKEventParameter parameter)
    {
        bool unlocked = Core.ServiceLocator<Core.GameContext>.dej.bmd.__ndbc1b4c900ffe48d575b5da5(EAchievementKey.MoreGame);
    }

    internal void OnCloseAndMoreFlaps(BKEventParameter parameter)
    {
        Core.ServiceLocator<Core.GameContext>.dej.blz.auw();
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
        Core.ServiceLocator<Core.GameContext>.dej.blz.dmd("MenuTutorialPanel");
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(BKEventType.Next);
    }

    internal virtual void OnAskTutorial(BKEventParameter parameter)
    {
        Core.ServiceLocator<Core.GameContext>.dej.blz.dmd("MenuModeSelectionPopup");
        var tutorialPanel = Core.ServiceLocator<Core.GameContext>.dej.blz.dmc("MenuTutorialPanel");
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

    internal void OnMoreFlaps(BKEventParameter parameter)
    {
        (Core.ServiceLocator<Core.GameContext>.dej.blz.auw("MenuWallOfferPanel") as MenuWallOfferPanel).SelectSecondTab();
        WallOfferRequested = true;
    }

    internal void OnAchievements(BKEventParameter parameter)
    {
        (Core.ServiceLocator<Core.GameContext>.dej.blz.auw("MenuWallOfferPanel") as MenuWallOfferPanel).SelectFirstTab();
        WallOfferRequested = true;
    }

    internal void OnLeaderboard(BKEventParameter parameter)
    {
        LeaderboardRequested = true;
    }

    internal void OnCancel(BKEventParameter parameter)
    {
        Core.ServiceLocator<Core.GameContext>.dej.blz.dmd(parameter.aci);
    }

    internal void OnCreditChange(BKEventParameter parameter)
    {
        commonPanel.cdm(Core.ServiceLocator<Core.GameContext>.dej.bme.dlj(System.Enum.GetName(typeof(Core.Currencies.CurrencyKind), Core.Currencies.CurrencyKind.Coins)));
    }

    private void OnBuyWithCoins(BKEventParameter args)
    {
        Package package = Core.ServiceLocator<Core.GameContext>.dej.bme.akq(args.aci);
        if (package.IsPurchasable(false))
        {
            if (Core.ServiceLocator<Core.GameContext>.dej.bme.dlj(System.Enum.GetName(typeof(Core.Currencies.CurrencyKind), Core.Currencies.CurrencyKind.Coins))
                >= package.CoinsCost)
            {
                Core.ServiceLocator<Core.GameContext>.dej.bme.akp(package, Core.Currencies.CurrencyKind.Coins);
                FlurryController.axp("Dry_store_buy_" + package.DefaultName);
                commonPanel.cdp();
            }
            else
            {
                commonPanel.cdp();
            }
        }
    }

    private void OnBuyWithRealMoney(BKEventParameter args)
    {
        Package package = Core.ServiceLocator<Core.GameContext>.dej.bme.akq(args.aci);
        if (Core.ServiceLocator<Core.GameContext>.dej.bmg.dfo)
        {
            if (Core.ServiceLocator<Core.GameContext>.dej.bme.dch)
            {
                if (package.productData != null)
                {
                    if (package.status == Package.EPackageStatus.Purchasable)
                    {
                        if (loadingPopup == null)
                        {
                            loadingPopup = Core.ServiceLocator<Core.GameContext>.dej.blz.dmc("MenuLoadingPopup") as MenuLoadingPopup;
                        }
                        else
                        {
                            loadingPopup.ard();
                        }

                        loadingPopup.cec("MENU_PURCHASE_POPUP_TITLE", "MENU_PURCHASE_POPUP_DESCRIPTION");
                        buyTimeoutCoroutine = Core.ServiceLocator<Core.GameContext>.dej.dnj().StartCoroutine(BuyTimeOut());
                        Core.ServiceLocator<Core.GameContext>.dej.bme.akp(package, Core.Currencies.CurrencyKind.Money);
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
        Core.ServiceLocator<Core.GameContext>.dej.bme.akv();
    }

    private System.Collections.IEnumerator BuyTimeOut()
    {
        yield return new WaitForSeconds(20f);
        Core.ServiceLocator<Core.GameContext>.dej.blz.dmd("MenuLoadingPopup");
        buyTimeoutCoroutine = null;
    }

    private void OnPackageBought(BKEventParameter args)
    {
        (this.gameMode as FitFlapMenuGameMode).ccg = true;
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("WeightUpdated");
    }

    private void StopLoadingPopUp(BKEventParameter args)
    {
        if (buyTimeoutCoroutine != null)
        {
            Core.ServiceLocator<Core.GameContext>.dej.dnj().StopCoroutine(buyTimeoutCoroutine);
        }

        buyTimeoutCoroutine = null;
        Core.ServiceLocator<Core.GameContext>.dej.blz.dmd("MenuLoadingPopup");
    }
}
