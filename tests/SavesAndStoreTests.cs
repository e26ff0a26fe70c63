/*
 * Checks the profile save file, the coin and gem wallet, coin purchases and real-money purchases
 * through the billing plugin, where an unowned product ends unpaid and one marked owned unlocks.
 * Most tests start a game, change the wallet or buy through clicks, then restart with keepSaves to
 * show the change was written to PlayerProfiles.sav and reloaded. Listen collects the string
 * payload of each event fired under a key, so tests can assert which events fired and in what
 * order. ASaveReadsBackWhatWasWritten needs no game: it writes records through TinyXmlWriter and
 * reads them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Core;
using Xunit;

/// <summary>
/// The profile save, the wallet, the packages bought with coins and the real-money purchases (unpaid).
/// </summary>
public class SavesAndStoreTests
{
    const string Coins = "Coins";

    static StoreDatasManager Store
    {
        get { return Game.Context.StoreDatasManager; }
    }

    static PlayerProfile Profile
    {
        get { return Game.Context.Profiles.GetValue(); }
    }

    static string SaveFile
    {
        // The file that Game.Start(keepSaves: true) reads back; tests read or overwrite it
        // directly.
        get { return Path.Combine(Application.persistentDataPath, "PlayerProfiles.sav"); }
    }

    static string CoinLabel()
    {
        return ((MenuCommonPanel)Game.Context.panelManager.GetPanel("MenuCommonPanel")).coinsLabel.text;
    }

    /// <summary>
    /// Collects the payloads of the events of that key fired during the test's game.
    /// </summary>
    static List<string> Listen(string key)
    {
        List<string> heard = new List<string>();
        // Tests call this after Game.Start, so the subscription is on the context they drive;
        // events fired before the call are not collected.
        Game.Context.EventManager.Subscribe(key, p => heard.Add(p.stringParameter));
        return heard;
    }

    [Fact]
    public void TheFirstLaunchGiftIsSavedCompressedAndLoadedByTheNextStart()
    {
        Game.Start();
        Game.Click("AvatarSelection");
        // The file is read after one second of steps; decoded, its text must start with the [CPR]
        // prefix, which ASaveReadsBackWhatWasWritten expects exactly when a buffer is flushed
        // compressed.
        Game.Step(1f);
        Assert.Equal(123, Store.GetCredit(Coins));
        Assert.StartsWith("[CPR]", TextCodec.Decode(File.ReadAllText(SaveFile)));

        Game.Start(keepSaves: true);
        Assert.Equal(123, Store.GetCredit(Coins));
        Assert.False(Profile.FirstLaunch);
        Assert.Equal("123", CoinLabel());
    }

    [Fact]
    public void CoinsGoToTheWalletAndTheMenuAndFlightLabels()
    {
        Game.Start();
        // Both first-launch flags are cleared so the later AvatarSelection click does not add the
        // 123-coin gift to the expected 40.
        Profile.FirstLaunch = false;
        Profile.IsFirstLaunch = false;
        List<string> changes = Listen("CreditChange");
        Store.AddCurrency(Coins, 40);
        Store.AddCurrency("Gems", 2);
        // The two CreditChange events carry the currency name and are heard in the order the
        // currencies were added.
        Game.Step();
        Assert.Equal(40, Store.GetCredit(Coins));
        Assert.Equal(2, Store.GetCredit("Gems"));
        Assert.Equal(new[] { Coins, "Gems" }, changes);
        Assert.Equal("40", CoinLabel());

        Game.Click("AvatarSelection");
        Game.Click("ModeSelect", "Touch");
        // Six seconds into the Touch flight the mode is switched to Intro, where the flight
        // panel's flaps label shows the same 40 coins.
        Game.Step(6f);
        Game.Context.GameModes.GetCurrent<GameMode>().SwitchState((int)FitFlapGameStates.Intro);
        Game.Step();
        Assert.Equal("40", ((GameCommonPanel)Game.Context.panelManager.GetPanel("GameCommonPanel")).flapsLabel.text);
    }

    [Fact]
    public void BuyWithCoinsUnlocksTheCharacterOnceTheBalanceCoversItAndItLasts()
    {
        Game.Start();
        List<string> bought = Listen("PackageBought");
        CharacterData turtle = Game.Context.PlayerCharacter.GetData("turtle");
        Store.AddCurrency(Coins, 499);
        // At 499 the click is still handled but buys nothing: the turtle stays locked, no coins
        // leave and no PackageBought fires.
        Assert.True(Game.Click("BuyWithCoins", "turtle"));
        Assert.True(turtle.IsLocked);
        Assert.False(Store.IsAssetUnlocked("turtle"));
        Assert.Equal(499, Store.GetCredit(Coins));
        Assert.Empty(bought);

        // 101 more makes 600 and the purchase leaves 100, so the price is 500; a repeat click on
        // the owned package spends nothing.
        Store.AddCurrency(Coins, 101);
        Game.Click("BuyWithCoins", "turtle");
        Assert.False(turtle.IsLocked);
        Assert.True(Profile.GamesPackages.ContainsKey("turtle"));
        Assert.Equal(100, Store.GetCredit(Coins));
        Assert.Equal("100", CoinLabel());
        Assert.Equal(new[] { "turtle" }, bought);
        Game.Click("BuyWithCoins", "turtle");
        Assert.Equal(100, Store.GetCredit(Coins));

        // After the restart only the bought turtle is unlocked and the balance stays 100.
        Game.Start(keepSaves: true);
        Assert.False(Game.Context.PlayerCharacter.GetData("turtle").IsLocked);
        Assert.True(Game.Context.PlayerCharacter.GetData("fish").IsLocked);
        Assert.Equal(100, Store.GetCredit(Coins));
    }

    [Fact]
    public void BuyWithRealMoneyEndsUnpaidWithTheLoadingPopupClosed()
    {
        Game.Start();
        List<string> shown = Listen("NativePopupShown");
        List<string> hidden = Listen("NativePopupHidden");
        // The shown event carries the package key; one hide event and no loading popup show the
        // request ended, and since the product is not owned nothing unlocks.
        Assert.True(Game.Click("BuyWithRealMoney", "noads"));
        Game.Step(0.5f);
        Assert.Equal(new[] { "noads" }, shown);
        Assert.Single(hidden);
        Assert.DoesNotContain("MenuLoadingPopup", Game.ShownPanels());
        Assert.False(Store.IsAssetUnlocked("noads"));
        Assert.False(Profile.IsSweatUnlockedForPlayer());

        // Restore also unlocks nothing and shows no NoNetworkPopup.
        Game.Click("RestorePurchase");
        Assert.False(Store.IsAssetUnlocked("noads"));
        Assert.DoesNotContain("NoNetworkPopup", Game.ShownPanels());
    }

    [Fact]
    public void BuyWithRealMoneyOfflineShowsTheNoNetworkPopupEachTime()
    {
        Game.Start();
        // With no network each attempt shows NoNetworkPopup and never the loading popup, and
        // dismissing it clears it so the second pass starts clean.
        Game.Context.Connectivity.HasNetwork = false;
        for (int i = 0; i < 2; i++)
        {
            Game.Click("BuyWithRealMoney", "fish");
            Game.Step(0.5f);
            Assert.Contains("NoNetworkPopup", Game.ShownPanels());
            Assert.DoesNotContain("MenuLoadingPopup", Game.ShownPanels());
            Game.Context.panelManager.DismissCurrentPopup();
            Game.Step(0.5f);
            Assert.DoesNotContain("NoNetworkPopup", Game.ShownPanels());
        }
        Assert.True(Game.Context.PlayerCharacter.GetData("fish").IsLocked);
    }

    [Fact]
    public void OnlyAProductTheTestMarksOwnedIsBoughtOrRestored()
    {
        Game.Start();
        // Ownership is set on the plugin by product id and outlives Game.Start: after a fresh
        // start the fish is locked again, yet Restore unlocks it. The finally block clears it so
        // later tests see the product unowned.
        BillingPlugin.SetOwned(Store.GetChildPackage("fish").StoreProductID, true);
        try
        {
            Game.Click("BuyWithRealMoney", "fish");
            Assert.False(Game.Context.PlayerCharacter.GetData("fish").IsLocked);
            Assert.DoesNotContain("MenuLoadingPopup", Game.ShownPanels());

            Game.Start();
            Assert.True(Game.Context.PlayerCharacter.GetData("fish").IsLocked);
            Game.Click("RestorePurchase");
            Assert.False(Game.Context.PlayerCharacter.GetData("fish").IsLocked);
            Assert.False(Store.IsAssetUnlocked("noads"));
        }
        finally
        {
            BillingPlugin.SetOwned(Store.GetChildPackage("fish").StoreProductID, false);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ASaveReadsBackWhatWasWritten(bool compressed)
    {
        PlayerProfile profile = new PlayerProfile();
        profile.languageKey = "Français";
        profile.difficulty = EDifficulty.Hard;
        profile.mirrorPreview = true;
        profile.activityLevel = 0.75f;
        profile.AvatarName = "fish";
        profile.FirstLaunch = false;
        profile.lastShareBonusDate = new DateTime(2015, 3, 4, 5, 6, 7);
        profile.Credits["Coins"] = 321;
        profile.Credits["Gems"] = 4;
        profile.GamesPackages["turtle"] = new CharacterRecord("turtle");
        profile.MapGainWeightMessageData["pig"] = new CharacterRecord("pig") { CurrentWeight = 0.5f };
        SerializableTimeSpan span = new SerializableTimeSpan(new TimeSpan(5, 6, 7));
        StoredValue stored = new StoredValue("best", "1 234", DateTime.Now);
        TargetAchievementData target = new TargetAchievementData { completionCount = 2, claimedCount = 1, bestScore = 2.5f };
        AccumulationAchievementData accumulation = new AccumulationAchievementData { totalAccumulation = 640f };
        TimeFrequencyAchievementData daily = new TimeFrequencyAchievementData { lastCompletion = new DateTime(2016, 1, 2) };

        // Every record writes into one Save element, and the reader below must Load them in the
        // same order they were saved.
        TinyXmlWriter writer = new TinyXmlWriter(null, true);
        writer.OpenTag("Save");
        profile.Save(writer);
        span.Save(writer);
        stored.Save(writer);
        target.Save(writer);
        accumulation.Save(writer);
        daily.Save(writer);
        writer.CloseTag("Save");
        // Flush(compressed) chooses the encoding, and the decoded buffer starts with [CPR] exactly
        // when compressed is true.
        writer.Flush(compressed);
        Assert.Equal(compressed, TextCodec.Decode(writer.Buffer).StartsWith("[CPR]"));

        TinyXmlReader reader = new TinyXmlReader(writer.Buffer, true);
        PlayerProfile loaded = new PlayerProfile();
        SerializableTimeSpan loadedSpan = new SerializableTimeSpan();
        StoredValue loadedStored = new StoredValue();
        TargetAchievementData loadedTarget = new TargetAchievementData();
        AccumulationAchievementData loadedAccumulation = new AccumulationAchievementData();
        TimeFrequencyAchievementData loadedDaily = new TimeFrequencyAchievementData();
        // ReadElement enters the root Save element before the records are read in turn.
        Assert.True(reader.ReadElement("Save"));
        loaded.Load(reader);
        loadedSpan.Load(reader);
        loadedStored.Load(reader);
        loadedTarget.Load(reader);
        loadedAccumulation.Load(reader);
        loadedDaily.Load(reader);

        // The values include a non-ASCII language key, a string with a space and a DateTime with
        // seconds, each expected back unchanged.
        Assert.Equal("Français", loaded.languageKey);
        Assert.Equal(EDifficulty.Hard, loaded.difficulty);
        Assert.True(loaded.mirrorPreview);
        Assert.Equal(0.75f, loaded.activityLevel);
        Assert.Equal("fish", loaded.AvatarName);
        Assert.False(loaded.FirstLaunch);
        Assert.Equal(profile.lastShareBonusDate, loaded.lastShareBonusDate);
        Assert.Equal(321, loaded.Credits["Coins"]);
        Assert.Equal(4, loaded.Credits["Gems"]);
        Assert.True(loaded.GamesPackages.ContainsKey("turtle"));
        Assert.Equal(0.5f, loaded.MapGainWeightMessageData["pig"].CurrentWeight);
        Assert.Equal(new TimeSpan(5, 6, 7), SerializableTimeSpan.ToTimeSpan(loadedSpan));
        Assert.Equal("best", loadedStored.Key);
        Assert.Equal("1 234", loadedStored.Value);
        Assert.Equal(2, loadedTarget.completionCount);
        Assert.Equal(1, loadedTarget.claimedCount);
        Assert.Equal(2.5f, loadedTarget.bestScore);
        Assert.Equal(640f, loadedAccumulation.totalAccumulation);
        Assert.Equal(daily.lastCompletion, loadedDaily.lastCompletion);
    }

    [Theory]
    [InlineData("not a save", false)]
    [InlineData("", false)]
    [InlineData("[CPR]AAAA", true)]
    [InlineData("<Profiles>\n<iCurP>0</iCurP>\n", true)]
    public void ADamagedSaveStartsAFreshProfile(string content, bool encoded)
    {
        // Each case overwrites the save with plain text, an empty file, or TextCodec-encoded text
        // that is not a whole profile: the [CPR] prefix with a short body, or a profile start with
        // no closing tag.
        Game.Start();
        Store.AddCurrency(Coins, 50);
        File.WriteAllText(SaveFile, encoded ? TextCodec.Encode(content) : content);

        // Any of them gives a fresh profile on load: the 50 coins are gone, FirstLaunch is back,
        // the avatar is pig and the game opens on the title state 3001.
        Game.Start(keepSaves: true);
        Assert.Equal(0, Store.GetCredit(Coins));
        Assert.True(Profile.FirstLaunch);
        Assert.Equal("pig", Profile.AvatarName);
        Assert.Equal(3001, Game.StateId);
    }

    [Theory]
    [InlineData(101, false, 100)]
    [InlineData(100, true, 0)]
    public void SpendIsRefusedWhenTheBalanceIsShort(int amount, bool spent, int left)
    {
        Game.Start();
        Store.AddCurrency(Coins, 100);
        // Listening starts after the 100 coins are added, so only the spend can be counted: 101 of
        // 100 is refused with no event, while 100 of 100 succeeds and fires one.
        List<string> changes = Listen("CreditChange");
        Assert.Equal(spent, Store.Spend(Coins, amount));
        Assert.Equal(left, Store.GetCredit(Coins));
        Assert.Equal(spent ? 1 : 0, changes.Count);

        // The restart shows the spend result was saved.
        Game.Start(keepSaves: true);
        Assert.Equal(left, Store.GetCredit(Coins));
    }
}
