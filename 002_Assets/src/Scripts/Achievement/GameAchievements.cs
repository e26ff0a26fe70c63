using System.Collections.Generic;
using UnityEngine;
using Core;

/// <summary>
/// The game's achievements as the achievements scene held them: one GameObject per EAchievementKey with the
/// achievement of its kind, its targets, its coin reward and its session limit. The wall lists them in this order.
/// </summary>
static class GameAchievements
{
    /// <summary>
    /// Creates the game's achievements and registers them in the store, which gives them their saved progress.
    /// </summary>
    internal static void Register(AchievementStore store)
    {
        GameObject root = new GameObject("Achievements");
        List<BasicAchievement> achievements = new List<BasicAchievement>();

        // Run-end distance records in motion mode: 2000 m, then every 1000 m more, each stage claimed before the next.
        BestStageAchievement flapScore = Create<BestStageAchievement>(root, achievements, EAchievementKey.FlapScoreAchievement, AchievementGroup.Score, MenuItem.PlayFlap, 100);
        flapScore.isRepeatable = true;
        flapScore.baseTargetScore = 2000f;
        flapScore.onCompletionFlatModifier = 1000f;

        // Run-end distances in touch mode: one stage for each 1000 m passed beyond 2000 m.
        StageAchievement touchScore = Create<StageAchievement>(root, achievements, EAchievementKey.TouchScoreAchievement, AchievementGroup.Score, MenuItem.PlayTap, 100);
        touchScore.isRepeatable = true;
        touchScore.baseTargetScore = 2000f;
        touchScore.onCompletionFlatModifier = 1000f;

        // A run ending with more than 500 coins, once per session.
        BasicAchievement coinAmount = Create<BasicAchievement>(root, achievements, EAchievementKey.CollectCoinAmount, AchievementGroup.Collect, MenuItem.Play, 100);
        coinAmount.isRepeatable = true;
        LimitPerSession(coinAmount, 1);

        // Coin bags collected over all runs: 10, 20, 30...
        AccumulationStageAchievement coinsBags = Create<AccumulationStageAchievement>(root, achievements, EAchievementKey.CollectCoinsBags, AchievementGroup.Collect, MenuItem.Play, 100);
        coinsBags.isRepeatable = true;
        coinsBags.baseTargetScore = 10f;
        coinsBags.onCompletionFlatModifier = 10f;

        // Death less than 15 s into a run, once per session.
        BasicAchievement leeroy = Create<BasicAchievement>(root, achievements, EAchievementKey.Leeroy, AchievementGroup.Score, MenuItem.Play, 20);
        leeroy.isRepeatable = true;
        LimitPerSession(leeroy, 1);

        // Every 10 wooden obstacles hit.
        AccumulationAchievement wood = Create<AccumulationAchievement>(root, achievements, EAchievementKey.WoodCollision, AchievementGroup.Collision, MenuItem.Play, 30);
        wood.isRepeatable = true;
        wood.baseTargetScore = 10f;

        // Every 10 rocks hit.
        AccumulationAchievement rock = Create<AccumulationAchievement>(root, achievements, EAchievementKey.RockCollision, AchievementGroup.Collision, MenuItem.Play, 30);
        rock.isRepeatable = true;
        rock.baseTargetScore = 10f;

        // A sunrise seen in flight, once a day.
        TimeFrequencyAchievement risingSun = Create<TimeFrequencyAchievement>(root, achievements, EAchievementKey.RisingSun, AchievementGroup.Score, MenuItem.Play, 50);
        risingSun.isRepeatable = true;
        risingSun.periodHours = 24f;

        // The pig slimmed down to its minimum weight.
        Create<BasicAchievement>(root, achievements, EAchievementKey.SlimPig, AchievementGroup.Score, MenuItem.Play, 500);

        Create<BasicAchievement>(root, achievements, EAchievementKey.ShareFacebookPhoto, AchievementGroup.Social, MenuItem.Login, 200);
        Create<BasicAchievement>(root, achievements, EAchievementKey.ReadTOS, AchievementGroup.Menu, MenuItem.Settings, 50);
        Create<BasicAchievement>(root, achievements, EAchievementKey.MoreGame, AchievementGroup.Menu, MenuItem.MoreGame, 50);

        foreach (BasicAchievement achievement in achievements)
        {
            store.StartAchievement(achievement);
        }
    }

    static T Create<T>(GameObject root, List<BasicAchievement> achievements, EAchievementKey key, AchievementGroup group, MenuItem action, int coins)
        where T : BasicAchievement
    {
        GameObject go = new GameObject(key.ToString());
        go.transform.parent = root.transform;

        T achievement = go.AddComponent<T>();
        achievement.key = key;
        achievement.group = group;
        achievement.action = action;
        achievement.titleLocKey = "ACHIEVEMENT_" + key.ToString().ToUpperInvariant() + "_TITLE";
        achievement.descriptionLocKey = "ACHIEVEMENT_" + key.ToString().ToUpperInvariant() + "_DESC";

        BKCoinsReward reward = go.AddComponent<BKCoinsReward>();
        reward.coinsToCredit = coins;
        achievement.reward = reward;
        achievements.Add(achievement);
        return achievement;
    }

    static void LimitPerSession(BasicAchievement achievement, int maxUnlocks)
    {
        AchievementSessionConstraint constraint = achievement.gameObject.AddComponent<AchievementSessionConstraint>();
        constraint.maxUnlockPerSession = maxUnlocks;
    }
}
