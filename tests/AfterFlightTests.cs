/*
 * Plays a flight with no taps until the continue state 7, then checks the revive cost and how it
 * is paid, the camera mode's outro and result, the touch mode's leaderboard, replay, the return to
 * the menu, weight loss and what a restart reads back. StepUntil advances frame by frame, clicking
 * Next in state 1 and forcing the intro in state 2, and records each change of state in order.
 * DieIn adds a new game, extra coins and a mode load to it, so the tests that call it start in
 * state 7.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core;
using Xunit;

/// <summary>
/// After the flight: continue (revive for coins), outro, results (camera flow) or post-run leaderboard (touch flow),
/// replay and back to the menu. A run ends with the avatar falling, no tap, until it dies.
/// </summary>
public class AfterFlightTests
{
    /// <summary>
    /// Re-read on each access, so after PlayAgain or a new Load it returns the mode that is current
    /// then.
    /// </summary>
    static FitFlapGameMode Mode
    {
        get { return Game.Context.GameModes.GetCurrent<FitFlapGameMode>(); }
    }

    static int Wallet
    {
        get { return Game.Context.StoreDatasManager.GetCredit("Coins"); }
    }

    static T Panel<T>(string name) where T : BKPanel
    {
        return (T)Game.Context.panelManager.GetPanel(name);
    }

    /// <summary>
    /// The states met until the one of that id is current.
    /// </summary>
    static List<int> StepUntil(int stateId, float seconds = 60f)
    {
        List<int> met = new List<int>();
        // Bounded by seconds of simulated frames (60 by default), so a state that never comes
        // fails the Assert below.
        for (float t = 0f; t < seconds && Game.StateId != stateId; t += Game.Frame)
        {
            if (Game.StateId == 1)
            {
                Game.Click("Next");
            }
            if (Game.StateId == 2)
            {
                // The camera calibration is not this area's: the test goes on from the intro.
                Mode.SwitchState((int)FitFlapGameStates.Intro);
            }
            Game.Step();
            // A state is added only when it differs from the last one recorded, so a state lasting
            // many frames appears once; a state left and entered again later appears again.
            if (met.Count == 0 || met[met.Count - 1] != Game.StateId)
            {
                met.Add(Game.StateId);
            }
        }
        Assert.Equal(stateId, Game.StateId);
        return met;
    }

    /// <summary>
    /// A new game with coins in the wallet, a flight of the mode, the avatar falls and dies: the continue state.
    /// </summary>
    static void DieIn(string mode, int wallet = 0)
    {
        Game.Start();
        Game.Context.StoreDatasManager.AddCurrency("Coins", wallet);
        Game.Context.GameModes.Load(mode);
        StepUntil(7);
    }

    [Fact]
    public void ContinueSpendsTheCostAndTheFlightGoesOnFromWhereItWas()
    {
        DieIn("TouchGameMode", 120);
        Assert.Contains("GameContinuePanel", Game.ShownPanels());
        // With 120 coins the first revive costs 50 and leaves 70; the next death asks for 250,
        // which 70 can't cover.
        Assert.Equal("Spend 50 coins to continue", Panel<GameContinuePanel>("GameContinuePanel").costLabel.text);
        float distance = Mode.Score;

        Game.Click("Continue");
        Assert.Equal(5, Game.StateId);
        Assert.Equal(70, Wallet);
        Game.Step(1f);
        // One second after the revive the score must be above the distance at death, so the flight
        // went on from there.
        Assert.True(Mode.Score > distance);

        StepUntil(7);
        Assert.Equal("You need 250 coins to continue", Panel<GameContinuePanel>("GameContinuePanel").costLabel.text);
    }

    [Theory]
    [InlineData("Timeout", 18f)]
    [InlineData("Skip", 6f)]
    public void CountdownOrSkipLeadsOnceThroughTheOutroToTheResult(string way, float seconds)
    {
        DieIn("MotionGameMode");
        // The Skip path clicks Skip and Timeout at once; both paths must then meet only 7, the
        // outro and 8, in that order.
        if (way == "Skip")
        {
            Game.Click("Skip");
            Game.Click("Timeout");
        }
        List<int> met = StepUntil(8, seconds);
        // Distinct also drops a state entered a second time, so this checks the order in which
        // states first appeared.
        Assert.Equal(new[] { 7, (int)FitFlapGameStates.Outro, 8 }, met.Distinct());
        // The death sound must have played exactly once across the whole path.
        Assert.Equal(1, AudioSource.Played.Count(sound => sound == "SFX_Death"));
        Assert.Contains("GameResultPanel", Game.ShownPanels());
        Assert.DoesNotContain("GameContinuePanel", Game.ShownPanels());
    }

    [Fact]
    public void ResultShowsTheRunCreditsItsCoinsAndSavesIt()
    {
        DieIn("MotionGameMode", 10);
        // The 35 run coins plus the wallet's 10 must give 45, both now and after the restart.
        Mode.Coins = 35;
        StepUntil(8);
        GameResultPanel panel = Panel<GameResultPanel>("GameResultPanel");
        Assert.Equal(Mathf.FloorToInt(Mode.Score) + " m", panel.distanceLabel.text);
        Assert.Equal("+ 35", panel.flapsCollectedLabel.text);
        Assert.True(Mode.CaloriesEarned > 0);
        Assert.Equal("- " + Mode.CaloriesEarned + "g", panel.LooseWeightLabel.text);
        Assert.False(panel.FlapsDouble.activeSelf);
        Assert.Equal(45, Wallet);
        Assert.Equal(Mathf.FloorToInt(Mode.Score) + " m", panel.rows[0].distanceLabel.text);
        Assert.Equal(Mode.Score, Game.Context.AchievementManager.GetAchievementEntry(EAchievementKey.FlapScoreAchievement)
            .GetData<AccumulationAchievementData>().totalAccumulation);
        CharacterData pig = Game.Context.PlayerCharacter.GetCurrentCharacter();
        float weight = pig.WeightRatio;

        Game.Start(true);
        PlayerProfile profile = Game.Context.Profiles.GetValue();
        Assert.Equal(45, Wallet);
        // The weight after the run is kept as the best weight at the profile's character index and
        // comes back as the pig's weight ratio.
        Assert.Equal(weight, profile.allFitFlapBestWeights[profile.CharacterIndex].bestWeight);
        Assert.Equal(weight, Game.Context.PlayerCharacter.GetCurrentCharacter().WeightRatio);
        // One motion run means one saved score on board 1.
        Assert.Single(Game.Context.LeaderBoardStorage.GetScores(1));
    }

    [Fact]
    public void PlayAgainReplaysAndHomeGoesBackToTheMenu()
    {
        DieIn("MotionGameMode");
        Mode.Coins = 20;
        StepUntil(8);
        Assert.True(Game.Click("SelectPhoto", "1"));
        Assert.True(Game.Click("SelectPhoto", "2"));
        Game.Click("PlayAgain");
        Assert.Equal((int)FitFlapGameStates.Intro, Game.StateId);
        // PlayAgain goes straight to the intro and resets the run coins to 0.
        Assert.Equal(0, Mode.Coins);

        StepUntil(7);
        Mode.Coins = 5;
        StepUntil(8);
        Game.Click("Home");
        Assert.Equal("MenuGameMode", Game.ModeName);
        Assert.Equal(3001, Game.StateId);
        // 20 coins from the first run plus 5 from the replay give 25 on the menu label, and board
        // 1 holds both runs.
        Assert.Equal("25", Panel<MenuCommonPanel>("MenuCommonPanel").coinsLabel.text);
        Assert.Equal(2, Game.Context.LeaderBoardStorage.GetScores(1).Count);
    }

    [Fact]
    public void TouchFlowEndsOnTheLeaderboardWhoseBackGoesToTheMenu()
    {
        DieIn("TouchGameMode");
        Mode.Coins = 12;
        StepUntil((int)FitFlapGameStates.Leaderboard);
        GameLeaderboardPanel panel = Panel<GameLeaderboardPanel>("GameLeaderboardPanel");
        Assert.Contains("GameLeaderboardPanel", Game.ShownPanels());
        // The single row is ranked 1 and shows the floored distance and the 12 run coins.
        Assert.Equal("1", panel.rows[0].rankLabel.text);
        Assert.Equal(Mathf.FloorToInt(Mode.Score) + " m", panel.rows[0].distanceLabel.text);
        Assert.Equal("12", panel.rows[0].coinsLabel.text);
        Assert.True(Game.Click("SelectPhoto", "1"));
        Assert.True(Game.Click("SelectPhoto", "2"));

        Game.Click("Back");
        Assert.Equal("MenuGameMode", Game.ModeName);
        Assert.Equal(12, Wallet);
        Assert.Single(Game.Context.LeaderBoardStorage.GetScores((int)EGameModeType.Touch));
    }

    [Theory]
    [InlineData(100, 0, 50, 0)]
    [InlineData(30, 40, 0, 20)]
    [InlineData(50, 7, 0, 7)]
    public void ReviveSpendsTheWalletFirstThenTheRunsCoins(int wallet, int runCoins, int walletAfter, int runCoinsAfter)
    {
        // A revive costs 50 and is paid from the wallet first: 100 leaves 50 with run coins
        // untouched; 30 is all spent and the other 20 come from the 40 run coins, leaving 20; 50
        // covers it alone, leaving the run's 7.
        DieIn("TouchGameMode", wallet);
        Mode.Coins = runCoins;
        Game.Click("Continue");
        Assert.Equal(walletAfter, Wallet);
        Assert.Equal(runCoinsAfter, Mode.Coins);
    }

    [Theory]
    [InlineData(49, false)]
    [InlineData(50, true)]
    public void ReviveIsOfferedOnlyWhenTheCoinsCoverIt(int wallet, bool offered)
    {
        // With 49 coins the button is hidden, the broken heart shows and the text reads "You
        // need"; exactly 50 is enough to offer the revive.
        DieIn("TouchGameMode", wallet);
        GameContinuePanel panel = Panel<GameContinuePanel>("GameContinuePanel");
        Assert.Equal(offered, panel.reviveButton.button.gameObject.activeSelf);
        Assert.Equal(!offered, panel.BadHeart.activeSelf);
        Assert.Equal(offered ? "Spend 50 coins to continue" : "You need 50 coins to continue", panel.costLabel.text);
    }

    [Theory]
    [InlineData(1f, false)]
    [InlineData(0.001f, true)]
    public void WeightLossStopsAtTheCharactersMinimumWeight(float weightRatio, bool clamped)
    {
        Game.Start();
        CharacterData pig = Game.Context.PlayerCharacter.GetCurrentCharacter();
        pig.WeightRatio = weightRatio;
        // The weight above the minimum, in grams. At ratio 1 the loss is the full CaloriesEarned;
        // at 0.001 it is cut to (int)grams, leaving the pig within 0.001 of its minimum.
        float grams = (pig.CurrentWeight - pig.minWeight) * 1000f;
        Game.Context.GameModes.Load("MotionGameMode");
        StepUntil(8);
        int lost = Mode.HandicapScore.CaloriesReal;
        Assert.Equal(clamped ? (int)grams : Mode.CaloriesEarned, lost);
        Assert.Equal(clamped, lost < Mode.CaloriesEarned);
        Assert.Equal(clamped, pig.CurrentWeight - pig.minWeight < 0.001f);
    }

    [Theory]
    [InlineData("Back")]
    [InlineData("Home")]
    public void RunIsSavedAndPaidOnceAndTheNextRunToo(string exit)
    {
        DieIn("TouchGameMode");
        Mode.Coins = 10;
        StepUntil((int)FitFlapGameStates.Leaderboard);
        // Two more seconds on the leaderboard must not pay the run twice. Either exit returns to
        // the menu, and a second run adds 4, giving 14 coins and two saved scores.
        Game.Step(2f);
        Assert.Equal(10, Wallet);
        Game.Click(exit);
        Assert.Equal("MenuGameMode", Game.ModeName);

        Game.Context.GameModes.Load("TouchGameMode");
        StepUntil(7);
        Mode.Coins = 4;
        StepUntil((int)FitFlapGameStates.Leaderboard);
        Assert.Equal(14, Wallet);
        Assert.Equal(2, Game.Context.LeaderBoardStorage.GetScores((int)EGameModeType.Touch).Count);
    }

    [Theory]
    [InlineData(0f, true)]
    [InlineData(100000f, false)]
    public void NewRecordOnlyWhenTheRunBeatsTheBest(float best, bool record)
    {
        Game.Start();
        // A best of 0 saves nothing, so the run is a record; after a saved 100000 under the
        // current profile it must not be.
        if (best > 0f)
        {
            FitFlapScoreData previous = new FitFlapScoreData();
            previous.mDistance = best;
            Game.Context.LeaderBoardStorage.SaveScore(1, string.Empty, Game.Context.Profiles.CurrentProfileIdx, previous);
        }
        Game.Context.GameModes.Load("MotionGameMode");
        StepUntil(8);
        Assert.Equal(record, Panel<GameResultPanel>("GameResultPanel").newRecordWidget.gameObject.activeSelf);
    }

    [Fact]
    public void PurchaseFromTheResultClosesItsLoadingPopupOnTheAnswer()
    {
        DieIn("MotionGameMode");
        StepUntil(8);
        // Within a second the loading popup must be closed, and noads must stay locked.
        Game.Click("BuyWithRealMoney", "noads");
        Game.Step(1f);
        Assert.DoesNotContain("MenuLoadingPopup", Game.ShownPanels());
        Assert.False(Game.Context.StoreDatasManager.IsAssetUnlocked("noads"));
    }
}
