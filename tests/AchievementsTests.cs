/*
 * Drives the game through Game.Start, Game.Click and Game.Step and checks the achievement store,
 * the coin wallet and the leaderboard rows that Game.Context exposes. Small helpers read a key's
 * store entry, the coin credit and a typed panel. FlyAndDie loads a flight mode and steps frames
 * until its post-run state appears, so a test can start from a finished run. Several tests act,
 * call Game.Start(true), and then expect claims, progress and scores from before it to still be
 * there.
 */
using System;
using System.Linq;
using UnityEngine;
using Core;
using Xunit;

/// <summary>
/// Achievements (the service, the game's calls to it, the badge, claims) and the local leaderboards.
/// </summary>
public class AchievementsTests
{
    /// <summary>
    /// Read through Game.Context on each access, so after a Game.Start it returns the store of the
    /// new context, not one captured earlier.
    /// </summary>
    static SessionAchievementStore Store
    {
        get { return Game.Context.AchievementManager; }
    }

    /// <summary>
    /// Coin credit that the tests compare to reward sums, for example 50 after the ReadTOS claim in
    /// the first test.
    /// </summary>
    static int Wallet
    {
        get { return Game.Context.StoreDatasManager.GetCredit("Coins"); }
    }

    static BasicAchievement Entry(EAchievementKey key)
    {
        return Store.GetAchievementEntry(key);
    }

    /// <summary>
    /// Lets InlineData pass keys as strings; a name with no matching member makes Enum.Parse throw.
    /// </summary>
    static EAchievementKey Key(string name)
    {
        return (EAchievementKey)Enum.Parse(typeof(EAchievementKey), name);
    }

    /// <summary>
    /// A direct cast: a panel of another type throws InvalidCastException.
    /// </summary>
    static T Panel<T>(string name) where T : BKPanel
    {
        return (T)Game.Context.panelManager.GetPanel(name);
    }

    /// <summary>
    /// The texts of the leaderboard rows under this object: "distance" of each row shown, top to bottom.
    /// </summary>
    static string[] Rows(Component holder)
    {
        // Passing false skips rows on inactive objects, and rows with empty text are dropped, so
        // only filled, visible rows count; an empty board gives an empty array.
        return holder.GetComponentsInChildren<GameLeaderboardRow>(false).Select(row => row.distanceLabel.text)
            .Where(text => !string.IsNullOrEmpty(text)).ToArray();
    }

    /// <summary>
    /// A flight of the mode until the avatar has died and its post-run state (result 8, leaderboard 9) is shown.
    /// </summary>
    static FitFlapGameMode FlyAndDie(string modeName, int postRunState)
    {
        Game.Context.GameModes.Load(modeName);
        FitFlapGameMode mode = Game.Context.GameModes.GetCurrent<FitFlapGameMode>();
        // Bounded at 120 simulated seconds of Game.Frame steps, so a run that never reaches the
        // post-run state fails the Assert below instead of looping forever.
        for (float t = 0f; t < 120f && Game.StateId != postRunState; t += Game.Frame)
        {
            // State 1 waits for a Next click, and state 2 is left by switching the mode straight
            // to its intro; the loop never taps, so the run ends only by dying.
            if (Game.StateId == 1)
                Game.Click("Next");
            if (Game.StateId == 2)
                mode.SwitchState((int)FitFlapGameStates.Intro);
            Game.Step();
        }
        Assert.Equal(postRunState, Game.StateId);
        return mode;
    }

    [Fact]
    public void TheStartRegistersEveryKeyAndProgressAndClaimsAreReadBackNextRun()
    {
        Game.Start();
        // The sorted registered keys must equal every enum value in value order, so a missing or
        // extra key fails; the next check ties each entry's own key field to its dictionary key.
        Assert.Equal(Enum.GetValues(typeof(EAchievementKey)).Cast<EAchievementKey>(), Store.GetAchievements().Keys.OrderBy(k => k));
        Assert.All(Store.GetAchievements(), pair => Assert.Equal(pair.Key, pair.Value.key));

        Assert.True(Game.Click("Settings"));
        Assert.True(Game.Click("TosSelected"));
        // Adds 3 to WoodCollision without completing it; after the restart this is read back as
        // totalAccumulation 3.
        Assert.False(Store.UnlockAchievement(EAchievementKey.WoodCollision, 3));
        Game.Click("Back");
        Game.Click("Achievements");
        // Opening the terms completed ReadTOS, and claiming it pays 50 coins.
        Assert.True(Game.Click("Claim", "ReadTOS"));
        Assert.Equal(50, Wallet);

        // After the restart the claimed entry stays achieved but is no longer claimable, and the
        // wallet still holds 50.
        Game.Start(true);
        Assert.True(Entry(EAchievementKey.ReadTOS).IsAchieved());
        Assert.False(Entry(EAchievementKey.ReadTOS).IsClaimable());
        Assert.Equal(3f, Entry(EAchievementKey.WoodCollision).GetData<AccumulationAchievementData>().totalAccumulation);
        Assert.Equal(50, Wallet);
    }

    [Fact]
    public void MenuCallsReachTheServiceAndTheBadgeShowsWhatWaitsToBeClaimed()
    {
        Game.Start();
        Game.Click("Settings");
        Game.Click("TosSelected");
        Game.Click("Back");
        Assert.True(Game.Click("MoreGame"));
        // The test expects a pig weight ratio of 0, set before avatar selection opens, to make
        // SlimPig claimable.
        Game.Context.PlayerCharacter.GetData("pig").WeightRatio = 0f;
        Game.Click("AvatarSelection");

        foreach (EAchievementKey key in new[] { EAchievementKey.ReadTOS, EAchievementKey.MoreGame, EAchievementKey.SlimPig })
            Assert.True(Entry(key).IsClaimable(), key.ToString());
        MenuCommonPanel header = Panel<MenuCommonPanel>("MenuCommonPanel");
        // The header badge counts claimable entries: 3 here, then 2 once SlimPig is claimed.
        Assert.Equal("3", header.achievementCountLabel.text);

        Game.Step(1f);
        Assert.Equal(3007, Game.StateId);
        Game.Click("Claim", "SlimPig");
        Assert.Equal("2", header.achievementCountLabel.text);
        // The coin label must read 623, written as 123 + 500, after the SlimPig claim.
        Assert.Equal((123 + 500).ToString(), header.coinsLabel.text);
    }

    [Theory]
    [InlineData("TouchGameMode", 9, "TouchScoreAchievement", "GameLeaderboardPanel")]
    [InlineData("MotionGameMode", 8, "FlapScoreAchievement", "GameResultPanel")]
    public void AFlightReportsItsHitsQuickDeathAndDistanceAndThePostRunRowsShowIt(string modeName, int postRun, string scoreKey, string panel)
    {
        Game.Start();
        FitFlapGameMode mode = FlyAndDie(modeName, postRun);

        BasicAchievement score = Entry(Key(scoreKey));
        // Picks the data by achievement kind: a BestStageAchievement keeps its best in
        // totalAccumulation, other kinds in TargetAchievementData.bestScore.
        float best = score is BestStageAchievement ? score.GetData<AccumulationAchievementData>().totalAccumulation : score.GetData<TargetAchievementData>().bestScore;
        Assert.Equal(mode.Score, best);
        float hits = Entry(EAchievementKey.WoodCollision).GetData<AccumulationAchievementData>().totalAccumulation
            + Entry(EAchievementKey.RockCollision).GetData<AccumulationAchievementData>().totalAccumulation;
        Assert.True(hits > 0);
        // Leeroy must be achieved exactly when the run's activity time was under 15 seconds.
        Assert.Equal(mode.activityTime < 15f, Entry(EAchievementKey.Leeroy).IsAchieved());
        // One row, the floored score plus " m": a score of 37.8 shows "37 m".
        Assert.Equal(new[] { Mathf.FloorToInt(mode.Score) + " m" }, Rows(Panel<BKPanel>(panel)));
    }

    [Fact]
    public void RunsAreListedBestFirstUnderTheirTabAndKeptForTheNextStart()
    {
        Game.Start();
        float first = FlyAndDie("TouchGameMode", 9).Score;
        Game.Click("Back");
        Assert.Equal(new[] { Mathf.FloorToInt(first) + " m" }, TouchTab());
        Game.Click("Back");

        // Saves two scores straight into board 2, the board the Touch tab shows here: one 100
        // above the first run and one 10 below it.
        Game.Context.LeaderBoardStorage.SaveScore(2, string.Empty, 0, new FitFlapScoreData { mDistance = first + 100f });
        Game.Context.LeaderBoardStorage.SaveScore(2, string.Empty, 0, new FitFlapScoreData { mDistance = first - 10f });
        BasicAchievement touchScore = Entry(EAchievementKey.TouchScoreAchievement);
        // Resetting bestScore to 0 means the equality below can only hold if the second flight
        // reported its score.
        touchScore.GetData<TargetAchievementData>().bestScore = 0f;
        float second = FlyAndDie("TouchGameMode", 9).Score;
        Assert.Equal(second, touchScore.GetData<TargetAchievementData>().bestScore);
        Game.Click("Back");
        string[] rows = TouchTab();
        // Four rows: two runs and two saved scores, with first + 100 on top.
        Assert.Equal(4, rows.Length);
        Assert.Equal(Mathf.FloorToInt(first + 100f) + " m", rows[0]);
        // Parses the number before the space in each row and requires the rows to already be in
        // descending order.
        Assert.Equal(rows.OrderByDescending(r => int.Parse(r.Split(' ')[0])), rows);

        Game.Start(true);
        Assert.Equal(rows, TouchTab());
    }

    /// <summary>
    /// The menu's leaderboard opens on the Motion tab; the rows of the Touch tab once it is selected.
    /// </summary>
    static string[] TouchTab()
    {
        Game.Step(0.5f);
        Assert.True(Game.Click("Leaderboard"));
        MenuLeaderboardPanel board = Panel<MenuLeaderboardPanel>("MenuLeaderboardPanel");
        // The board opens on the Motion tab, which must be empty because every run in these tests
        // is on Touch.
        Assert.Empty(Rows(board));
        Assert.True(Game.Click("OnTouchTabSelected"));
        return Rows(board);
    }

    [Theory]
    [InlineData(1999f, 0)]
    [InlineData(2000f, 1)]
    [InlineData(4500f, 3)]
    public void AStageAchievementCompletesEveryStagePassedInOneRun(float distance, int stages)
    {
        Game.Start();
        // By the InlineData, 1999 completes no stage, 2000 completes one and 4500 completes three
        // in a single call; the call returns true only when at least one stage completed.
        Assert.Equal(stages > 0, Store.UnlockAchievement(EAchievementKey.TouchScoreAchievement, distance));
        Assert.Equal(stages, Entry(EAchievementKey.TouchScoreAchievement).Data.completionCount);
    }

    [Fact]
    public void ABestStageKeepsTheBestRunAndOpensItsNextStageOnlyWhenClaimed()
    {
        Game.Start();
        // Unlike the plain stage kind, 4500 completes only one stage here; the later 1000
        // completes nothing and leaves the kept best at 4500.
        Assert.True(Store.UnlockAchievement(EAchievementKey.FlapScoreAchievement, 4500f));
        Assert.False(Store.UnlockAchievement(EAchievementKey.FlapScoreAchievement, 1000f));
        BasicAchievement flap = Entry(EAchievementKey.FlapScoreAchievement);
        Assert.Equal(1, flap.Data.completionCount);
        Assert.Equal(4500f, flap.GetData<AccumulationAchievementData>().totalAccumulation);

        // The claim pays 100 and raises completionCount to 2, and the entry is claimable again at
        // once.
        Assert.True(Store.ClaimAchievement(EAchievementKey.FlapScoreAchievement));
        Assert.Equal(100, Wallet);
        Assert.Equal(2, flap.Data.completionCount);
        Assert.True(flap.IsClaimable());
    }

    [Theory]
    [InlineData("WoodCollision")]
    [InlineData("CollectCoinsBags")]
    public void AnAccumulationCompletesWhenItsCountReachesTheTarget(string name)
    {
        EAchievementKey key = Key(name);
        Game.Start();
        // Nine single units stay below the target and the tenth completes it; an eleventh unit in
        // the same start does not complete it again.
        for (int i = 0; i < 9; i++)
            Assert.False(Store.UnlockAchievement(key, 1));
        Assert.True(Store.UnlockAchievement(key, 1));
        Assert.Equal(1, Entry(key).Data.completionCount);
        Assert.False(Store.UnlockAchievement(key, 1));
    }

    [Theory]
    [InlineData("Leeroy")]
    [InlineData("CollectCoinAmount")]
    public void ASessionLimitedAchievementCompletesOncePerStart(string name)
    {
        EAchievementKey key = Key(name);
        Game.Start();
        // Completes on the first call of a start but not the second; after a restart it completes
        // again and the count reaches 2.
        Assert.True(Store.UnlockAchievement(key));
        Assert.False(Store.UnlockAchievement(key));
        Assert.Equal(1, Entry(key).Data.completionCount);

        Game.Start(true);
        Assert.True(Store.UnlockAchievement(key));
        Assert.Equal(2, Entry(key).Data.completionCount);
    }

    [Fact]
    public void ATimeFrequencyAchievementCompletesOncePerPeriod()
    {
        Game.Start();
        Assert.True(Store.UnlockAchievement(EAchievementKey.RisingSun, 1f));
        Assert.False(Store.UnlockAchievement(EAchievementKey.RisingSun, 1f));
        // Pushing lastCompletion 25 hours back lets the next call complete again.
        Entry(EAchievementKey.RisingSun).GetData<TimeFrequencyAchievementData>().lastCompletion = DateTime.Now.AddHours(-25);
        Assert.True(Store.UnlockAchievement(EAchievementKey.RisingSun, 1f));
    }

    [Fact]
    public void AClaimPaysEveryRewardOnceAndNothingForWhatIsNotCompleted()
    {
        Game.Start();
        Assert.False(Store.ClaimAchievement(EAchievementKey.MoreGame));
        BasicAchievement moreGame = Entry(EAchievementKey.MoreGame);
        // Wraps the entry's own reward and a coins reward in a BKMultiReward, so one claim pays
        // both: 50 + 10.
        BKMultiReward multi = moreGame.gameObject.AddComponent<BKMultiReward>();
        multi.rewards = new ABKReward[] { moreGame.reward, moreGame.gameObject.AddComponent<BKCoinsReward>() };
        moreGame.reward = multi;

        Assert.True(Store.UnlockAchievement(EAchievementKey.MoreGame));
        Assert.False(Store.UnlockAchievement(EAchievementKey.MoreGame));
        Assert.True(Store.ClaimAchievement(EAchievementKey.MoreGame));
        Assert.Equal(50 + 10, Wallet);
        // A second claim fails and pays nothing, and no claimable entry remains.
        Assert.False(Store.ClaimAchievement(EAchievementKey.MoreGame));
        Assert.Equal(60, Wallet);
        Assert.Equal(0, Store.GetClaimableCount());
    }

    [Fact]
    public void SaveScoreTellsAProfilesNewBestAndKeepsTheTenBestRuns()
    {
        Game.Start();
        Leaderboard.LeaderboardStorage board = Game.Context.LeaderBoardStorage;
        // For profile 0, only 50 and 80 are new bests, because a second 80 only equals the best;
        // profile 1's first save of 20 is its own best.
        float[] distances = { 50f, 80f, 60f, 80f, 10f };
        bool[] best = { true, true, false, false, false };
        for (int i = 0; i < distances.Length; i++)
            Assert.Equal(best[i], board.SaveScore(1, string.Empty, 0, new FitFlapScoreData { mDistance = distances[i] }));
        Assert.True(board.SaveScore(1, string.Empty, 1, new FitFlapScoreData { mDistance = 20f }));
        // Six more saves of 5 make twelve saves in all; only the ten highest remain, in descending
        // order, so two of the 5s drop out, and board 2 stays empty.
        for (int i = 0; i < 6; i++)
            board.SaveScore(1, string.Empty, 0, new FitFlapScoreData { mDistance = 5f });

        Assert.Equal(new[] { 80f, 80f, 60f, 50f, 20f, 10f, 5f, 5f, 5f, 5f }, board.GetScores(1).Select(s => s.mDistance));
        Assert.Empty(board.GetScores(2));
    }
}
