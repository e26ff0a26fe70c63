/*
 * Drives the menu through Game.Click and direct panel access: the achievement wall and its claims,
 * store purchases with coins and real money, the leaderboard tabs, settings kept across a restart,
 * difficulty, language, quitting, the mode carousel and call-to-action popups. The static helpers
 * look up the context, profile, store and panels anew on each access, so they follow the game that
 * Game.Start(true) rebuilds on the same save folder. Several tests open a screen once before the
 * step they check. Results are read through state ids, labels, profile values and store credit.
 */
using System.Linq;
using Leaderboard;
using UnityEngine;
using Core;
using Xunit;

/// <summary>
/// The menu: wall, store, leaderboard, settings, language, quit, other screens, call to action.
/// </summary>
public class MenuScreensTests
{
    /// <summary>
    /// The cast throws if the panel under that name has another type.
    /// </summary>
    static T Panel<T>(string name) where T : BKPanel
    {
        return (T)Game.Context.panelManager.GetPanel(name);
    }

    static PlayerProfile Profile => Game.Context.Profiles.GetValue();

    static GameMode Mode => Game.Context.GameModes.GetCurrent<GameMode>();

    static StoreDatasManager Store => Game.Context.StoreDatasManager;

    static int Coins => Store.GetCredit("Coins");

    static FitFlapSettingsPanel Settings => Panel<FitFlapSettingsPanel>("FitFlapSettingsPanel");

    static MenuWallOfferPanel Wall => Panel<MenuWallOfferPanel>("MenuWallOfferPanel");

    static OfferWidget Widget(EAchievementKey key)
    {
        // Inactive widgets are included, and Single fails unless exactly one widget has the key.
        return Wall.GetComponentsInChildren<OfferWidget>(true).Single(w => w.achievementKey == key);
    }

    [Fact]
    public void WallListsTheAchievementsAndAClaimPaysOnce()
    {
        Game.Start();
        // Opening the terms through Settings and TosSelected completes ReadTOS before the wall is
        // opened again.
        Game.Click("Achievements");
        Game.Click("Settings");
        Assert.True(Game.Click("TosSelected"));
        Game.Click("Back");
        Assert.True(Game.Click("Achievements"));
        Game.Step(0.5f);
        // After 0.5 s the wall is in state 3007 with 12 active widgets. The score achievement
        // shows 0 of 2000, and ReadTOS shows 1 of 1 with its claim button.
        Assert.Equal(3007, Game.StateId);
        Assert.Equal(12, Wall.GetComponentsInChildren<OfferWidget>(false).Length);
        Assert.Equal("0 / 2000", Widget(EAchievementKey.FlapScoreAchievement).progressLabel.text);
        Assert.Equal("1 / 1", Widget(EAchievementKey.ReadTOS).progressLabel.text);
        Assert.True(Widget(EAchievementKey.ReadTOS).claimButton.gameObject.activeSelf);

        // Claiming twice pays only once: the header shows 50, and both the count badge and the
        // claim button are hidden.
        Game.Click("Claim", "ReadTOS");
        Game.Click("Claim", "ReadTOS");
        MenuCommonPanel header = Panel<MenuCommonPanel>("MenuCommonPanel");
        Assert.Equal("50", header.coinsLabel.text);
        Assert.False(header.achievementCountLabel.gameObject.activeSelf);
        Assert.False(Widget(EAchievementKey.ReadTOS).claimButton.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("ReadTOS", "MenuGameMode", 1006)]
    [InlineData("MoreGame", "MenuGameMode", 3002)]
    [InlineData("ShareFacebookPhoto", "MenuGameMode", 1004)]
    [InlineData("TouchScoreAchievement", "TouchGameMode", 2009)]
    public void WallActionFollowsTheAchievementsMenuItem(string achievement, string mode, int state)
    {
        Game.Start();
        Game.Click("Achievements");
        // An Action click with an achievement's key leads to its screen, for example ReadTOS to
        // state 1006 of the menu, or TouchScoreAchievement to the touch mode in state 2009.
        Assert.True(Game.Click("Action", achievement));
        Game.Step();
        Assert.Equal(mode, Game.ModeName);
        Assert.Equal(state, Game.StateId);
    }

    [Theory]
    [InlineData("MoreFlaps", 1)]
    [InlineData("Achievements", 0)]
    public void MoreFlapsOpensTheStoreTabAndAchievementsTheFirst(string key, int tab)
    {
        Game.Start();
        Game.Click("Achievements");
        // The other tab is opened first, so the checked click must change the selection and not
        // find it already set.
        Game.Click(key == "MoreFlaps" ? "Achievements" : "MoreFlaps");
        Game.Click(key);
        // Tab 0 shows the achievement list and tab 1 the restore-purchase row.
        Assert.Equal(tab, Wall.tabs.SelectedIndex);
        Assert.Equal(tab == 0, Wall.scrollAchievements.gameObject.activeSelf);
        Assert.Equal(tab == 1, Wall.RestorePurchaseButton.transform.parent.gameObject.activeSelf);
        Assert.True(Game.Click("Leaderboard"));
        Assert.Equal(3009, Game.StateId);
    }

    [Fact]
    public void StoreCarouselShowsPricesAndItsPurchaseIsUnpaid()
    {
        Game.Start();
        Game.Click("Achievements");
        Assert.True(Game.Click("Store"));
        Game.Step(0.5f);
        Assert.Equal(1005, Game.StateId);
        StorePanel store = Panel<StorePanel>("StorePanel");
        StoreSelectionButton center = (StoreSelectionButton)store.Buttons[1];
        Package package = Store.GetChildPackage(center.packageId);
        // The centre button, index 1, shows its package's coin cost. With 0 coins, a click unlocks
        // nothing and the credit stays at 0.
        Assert.Equal(package.CoinsCost.ToString(), center.coinsLabel.text);
        Assert.Equal("Coins : 0", store.coinsAmountLabel.text);

        center.gameObject.SendMessage("OnClick");
        Game.Step();
        Assert.False(Store.IsPackageUnlocked(package));
        Assert.Equal(0, Coins);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void CoinsAreSpentForRealAndRealMoneyStaysUnpaid(bool network)
    {
        Game.Start();
        Game.Context.Connectivity.HasNetwork = network;
        // With 150 coins, buying 1bottle leaves 50, and 2bottles stays locked.
        Store.AddCurrency("Coins", 150);
        Game.Click("MoreFlaps");
        Assert.True(Game.Click("BuyWithCoins", "1bottle"));
        Game.Click("BuyWithCoins", "2bottles");
        Assert.Equal(50, Coins);
        Assert.True(Store.IsAssetUnlocked("1bottle"));
        Assert.False(Store.IsAssetUnlocked("2bottles"));

        // Buying with real money and restoring unlock nothing and leave no loading popup. The
        // no-network popup shows exactly when there is no network.
        Game.Click("BuyWithRealMoney", "noads");
        Game.Click("RestorePurchase");
        Game.Step(0.5f);
        Assert.False(Store.IsAssetUnlocked("noads"));
        Assert.DoesNotContain("MenuLoadingPopup", Game.ShownPanels());
        Assert.Equal(!network, Game.ShownPanels().Contains("NoNetworkPopup"));
    }

    [Fact]
    public void LeaderboardTabsShowEachModesRunsAfterARun()
    {
        Game.Start();
        Game.Click("Leaderboard");
        Game.Click("Back");
        LeaderboardStorage storage = Game.Context.LeaderBoardStorage;
        // Scores are saved straight into the storage. By the assertions, key 1 fills the Motion
        // rows and key 2 the Touch rows.
        storage.SaveScore(1, "", 0, new FitFlapScoreData { mDistance = 812.6f });
        storage.SaveScore(2, "", 0, new FitFlapScoreData { mDistance = 300f });
        storage.SaveScore(2, "", 0, new FitFlapScoreData { mDistance = 950f });

        Game.Click("Leaderboard");
        MenuLeaderboardPanel panel = Panel<MenuLeaderboardPanel>("MenuLeaderboardPanel");
        // 812.6 is listed as 812, and the touch runs are ordered highest first: 950, then 300.
        Assert.Equal(new[] { 812f }, panel.rows[EGameModeType.Motion].Select(row => row.distance));
        Assert.Equal(new[] { 950f, 300f }, panel.rows[EGameModeType.Touch].Select(row => row.distance));
        Assert.True(panel.motionTab.activeSelf);
        Game.Click("OnTouchTabSelected");
        Assert.False(panel.motionTab.activeSelf);
        Assert.Equal("950 m", panel.touchTab.GetComponentsInChildren<GameLeaderboardRow>()[0].distanceLabel.text);
    }

    [Fact]
    public void VolumesAreAppliedAndKeptAfterARestart()
    {
        Game.Start();
        Game.Click("Settings");
        // Slider values reach the sound manager and show as percent, so 0.4 shows as "40%".
        Settings.musicSlider.value = 0.4f;
        Settings.sfxSlider.value = 0.3f;
        Assert.Equal(0.4f, Game.Context.SoundManager.GetVolume(AudioCategory.Music), 3);
        Assert.Equal(0.3f, Game.Context.SoundManager.GetVolume(AudioCategory.Sfx), 3);
        Assert.Equal("40%", Settings.musicLabel.text);

        // Start(true) keeps the save folder, so the volumes come back after the restart.
        Game.Start(true);
        Game.Click("Settings");
        Assert.Equal(0.4f, Settings.musicSlider.value, 3);
        Assert.Equal("30%", Settings.sfxLabel.text);
        Assert.Equal(0.4f, Game.Context.SoundManager.GetVolume(AudioCategory.Music), 3);
    }

    [Fact]
    public void MirrorFlapStrengthAndTabsOfTheSettings()
    {
        Game.Start();
        Game.Click("Settings");
        // The test toggles the mirror, moves the settings to tab 1, sets the flap slider to 0, and
        // opens the credits in state 1002. Two Backs then close the settings.
        Assert.True(Game.Click("ChangePreviewMode"));
        Assert.True(Game.Click("CarouselNext"));
        Assert.Equal(1, Settings.tabs.SelectedIndex);
        Settings.flapStrengthSlider.value = 0f;
        Assert.True(Game.Click("CreditsSelected"));
        Assert.Equal(1002, Game.StateId);
        Game.Click("Back");
        Game.Click("Back");
        Assert.DoesNotContain("FitFlapSettingsPanel", Game.ShownPanels());
        Game.Start(true);
        Assert.True(Profile.mirrorPreview);
        // After the restart, the mirror flag is kept and a slider at 0 reads back as a strength of
        // 0.5.
        Assert.Equal(0.5f, Profile.FlapStrength, 3);
    }

    [Theory]
    [InlineData(0, 1, "Easy")]
    [InlineData(0, 2, "Easy")]
    [InlineData(3, 0, "Hard")]
    [InlineData(1, 1, "Normal")]
    public void DifficultySpinnerStepsWithinItsRange(int more, int less, string difficulty)
    {
        Game.Start();
        Game.Context.GameModes.Load("MotionGameMode");
        Mode.SwitchState(1006);
        DifficultySpinner spinner = Settings.difficultySpinner;
        // Clicks on more come before clicks on less. One less gives Easy and one more then one
        // less gives Normal, so the spinner starts at Normal. Two less stay at Easy and three more
        // stay at Hard, the ends of its range.
        for (int i = 0; i < more + less; i++)
        {
            (i < more ? spinner.moreButton : spinner.lessButton).SendMessage("OnClick");
        }
        Game.Step();
        Assert.Equal(difficulty, Profile.difficulty.ToString());
        Assert.Equal(Localization.Get("MENU_DIFFICULTY_" + difficulty.ToUpper()), spinner.displayLabel.text);
    }

    [Fact]
    public void ChoosingALanguageInItsCarouselSwitchesTheTexts()
    {
        Game.Start();
        // Localization.language is static and outlives the game, so the finally block sets English
        // back even when an assertion fails.
        try
        {
            Game.Click("Settings");
            Assert.True(Game.Click("ChangeLanguage"));
            BKLanguageSelectionState state = (BKLanguageSelectionState)Mode.GetState();
            Assert.True(state.NeedsLanguageSelection);
            LanguageSelectionPanel panel = Panel<LanguageSelectionPanel>("LanguageSelectionPanel");
            // English is the centre flag at first. CarouselNext brings French to the centre, and
            // clicking it switches all texts and returns to state 1006.
            Assert.Equal("Flag_EN", panel.Buttons[1].sprite.spriteName);
            Game.Click("CarouselNext");
            Assert.Equal("Flag_FR", panel.Buttons[1].sprite.spriteName);
            panel.Buttons[1].SendMessage("OnClick");
            Game.Step();
            Assert.Equal(1006, Game.StateId);
            Assert.Equal("Français", Localization.language);
            Game.Click("Back");
            Game.Click("Achievements");
            Assert.Equal("Champion du battement", Widget(EAchievementKey.FlapScoreAchievement).titleLabel.text);

            // After a restart on the same saves, the language key is kept and a new selection
            // state no longer asks for a language.
            Game.Start(true);
            Assert.Equal("Français", Profile.languageKey);
            Assert.False(new GameObject().AddComponent<BKLanguageSelectionState>().NeedsLanguageSelection);
        }
        finally
        {
            Localization.language = "English";
        }
    }

    [Theory]
    [InlineData("QuitGame")]
    [InlineData("Back")]
    public void QuitGameOrBackFromTheTitleQuits(string key)
    {
        Game.Start();
        // Both keys on the title lead to state 1003 and a quit request.
        Assert.True(Game.Click(key));
        Game.Step();
        Assert.Equal(1003, Game.StateId);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void GameModeCarouselListsTheOtherModes()
    {
        Game.Start();
        Mode.SwitchState(1001);
        Game.Step(0.5f);
        GameModeSelectionPanel panel = Panel<GameModeSelectionPanel>("GameModeSelectionPanel");
        // There are three carousel buttons for two modes, with the touch mode on both sides of the
        // motion mode. CarouselNext brings the touch mode to the centre.
        Assert.Equal(new[] { "TouchGameMode", "MotionGameMode", "TouchGameMode" }, panel.Buttons.Select(b => b.label.text));
        Game.Click("CarouselNext");
        Assert.Equal("Menu_Button_TouchGameMode", panel.Buttons[1].sprite.spriteName);
    }

    [Theory]
    [InlineData("Rate", "RatePopup")]
    [InlineData("MotionPlus", "MotionPlusPopup")]
    [InlineData("BuyAFriend", "BuyFriendPopup")]
    [InlineData("Skip", "WinFlapsPopup")]
    public void CallToActionPopupsDoWhatTheyOffer(string action, string popup)
    {
        Game.Start();
        CallToAction callToAction = Game.Context.GameModes.FindGameModeOfType<FitFlapMenuGameMode>().callToAction;
        // Only the popup under test gets a chance of 1 and all others get 0, so ShowRandomPopup
        // can only pick that one.
        callToAction.PopupChanceRate = popup == "RatePopup" ? 1f : 0f;
        callToAction.PopupChanceMotionPlus = popup == "MotionPlusPopup" ? 1f : 0f;
        callToAction.PopupChanceBuyAFriend = popup == "BuyFriendPopup" ? 1f : 0f;
        callToAction.PopupChanceWinFlaps = popup == "WinFlapsPopup" ? 1f : 0f;
        callToAction.PopupChanceNone = callToAction.PopupChanceDoubleFlaps = callToAction.PopupChanceDoubleLooseWeight = callToAction.PopupChanceLooseWeight = 0f;
        callToAction.ShowRandomPopup();
        Game.Step(0.5f);
        Assert.Contains(popup, Game.ShownPanels());

        Assert.True(Game.Click("CallToAction", action));
        // The credit is read after the first click. The second click must change nothing, and by
        // then the popup is gone.
        int coins = Coins;
        Game.Click("CallToAction", action);
        Game.Step(0.5f);
        Assert.DoesNotContain(popup, Game.ShownPanels());
        Assert.Equal(action == "Rate", Profile.MarketReviewed);
        // Only Rate marks the review and leaves at least RewardRate coins.
        Assert.Equal(action == "Rate", coins >= callToAction.RewardRate);
        Assert.Equal(coins, Coins);
        // No action may unlock any of these store assets.
        Assert.DoesNotContain(new[] { "noads", "fish", "turtle" }, Store.IsAssetUnlocked);
    }
}
