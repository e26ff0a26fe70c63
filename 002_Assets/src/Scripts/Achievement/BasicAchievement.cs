using System.Collections.Generic;
using UnityEngine;
using Core;

/// <summary>
/// An achievement that counts completions and claims in its data. It completes on events and gives
/// its reward when claimed.
/// </summary>
class BasicAchievement : MonoBehaviour
{
    public EAchievementKey key;
    public AchievementGroup group;
    [Tooltip("The localization key of the title of this achievement.")]
    public string titleLocKey = string.Empty;
    [Tooltip("The localization key of the description of this achievement.")]
    public string descriptionLocKey = string.Empty;
    [Tooltip("Can be used to display a sprite matching this achievement.")]
    public string spriteName = string.Empty;
    [Tooltip("Wether or not this achievement can be complete multiple times.")]
    public bool isRepeatable = false;
    public MenuItem action = MenuItem.None;
    [Tooltip("The reward of this achievement when claiming.")]
    public ABKReward reward;
    public DefaultAchievementSocialBehaviour socialBehaviour;

    protected BasicAchievementData achievementData;
    internal AchievementSessionConstraint sessionConstraint;

    internal BasicAchievementData Data
    {
        get { return achievementData; }
        set { achievementData = value; }
    }

    /// <summary>
    /// Gives null when the data is not a T.
    /// </summary>
    internal virtual T GetData<T>()
        where T : BasicAchievementData
    {
        return achievementData as T;
    }

    internal virtual string Title
    {
        get
        {
            return Localization.Get(this.titleLocKey);
        }
    }

    internal virtual string Description
    {
        get
        {
            return Localization.Get(this.descriptionLocKey);
        }
    }

    /// <summary>
    /// Subclasses replace this with their own data type, as TimeFrequencyAchievement does.
    /// </summary>
    protected virtual void Awake()
    {
        achievementData = new BasicAchievementData();
    }

    protected virtual void Start()
    {
        // Null when no such component is on the object. Registration happens here, after Awake has
        // made the data.
        sessionConstraint = this.GetComponent<AchievementSessionConstraint>();
        ServiceLocator<GameContext>.Instance.AchievementManager.StartAchievement(this);
    }

    /// <summary>
    /// Marks this achievement as complete and dispatches the social behaviour
    /// </summary>
    /// <returns>False, only if the achievement is not repeatable and has been previously completed.</returns>
    protected virtual bool Complete()
    {
        // The first completion always counts. Later ones count only if repeatable. A refused
        // completion does not call the social behaviour.
        if (achievementData.completionCount == 0)
        {
            achievementData.completionCount += 1; // Force achievements to complete at least once
        }
        else if (isRepeatable)
        {
            achievementData.completionCount += 1; // Increase times
        }
        else
        {
            return false;
        }
        if (socialBehaviour != null)
        {
            socialBehaviour.OnAchieved(this);
        }

        return true;
    }

    /// <summary>
    /// Check if this achievement has missing claims.
    /// </summary>
    /// <returns>True if there is any pending claims, false if all of them are claimed.</returns>
    internal virtual bool IsClaimable()
    {
        // Each completion can be claimed once. For example, 3 completions with 1 claim leave 2
        // claims pending.
        return achievementData.claimedCount < achievementData.completionCount;
    }

    /// <summary>
    /// Tries to claim any completed but unclaimed achievements
    /// </summary>
    internal virtual void Claim()
    {
        if (IsClaimable())
        {
            // One claim per call. The count rises before the reward is applied.
            achievementData.claimedCount += 1;
            if (reward != null)
            {
                reward.Apply(this);
            }
            if (socialBehaviour != null)
            {
                socialBehaviour.OnClaimed(this);
            }
        }
    }

    /// <summary>
    /// Checks if this achievement can accept more progress.
    /// </summary>
    /// <returns>True if repeatable or if never achieved.</returns>
    internal virtual bool CanComplete()
    {
        return isRepeatable || !IsAchieved();
    }

    /// <summary>
    /// Checks if this achievement has been completed first time.
    /// </summary>
    /// <returns>True if has been completed.</returns>
    internal virtual bool IsAchieved()
    {
        return achievementData.completionCount > 0;
    }

    /// <summary>
    /// Processes an achievement event
    /// </summary>
    internal virtual bool TryComplete()
    {
        return Complete();
    }

    /// <summary>
    /// Processes an achievement event with amount informative.
    /// </summary>
    internal virtual bool TryComplete(float floatAmount)
    {
        // Only a StageAchievement uses the amount. It completes once the amount reaches
        // baseTargetScore; every other kind returns false.
        if (this is StageAchievement)
        {
            var stageAchievement = this as StageAchievement;
            if (stageAchievement.baseTargetScore <= floatAmount)
            {
                return Complete();
            }
        }
        return false;
    }

    internal void ResetData()
    {
        // Each data type resets its own fields through its Reset override.
        this.GetData<BasicAchievementData>().Reset();
    }
}

/// <summary>
/// Completes only when every condition holds. An empty list always passes.
/// </summary>
class GroupAchievement : BasicAchievement
{
    public List<AchievementCondition> achievementsToComplete = new List<AchievementCondition>();

    internal override bool TryComplete()
    {
        bool canComplete = true;
        foreach (AchievementCondition condition in achievementsToComplete)
        {
            // Stops at the first condition that fails.
            if (!Comparison.StaticCompare(condition.achievement.Data.completionCount, condition.comparison, condition.targetLevel))
            {
                canComplete = false;
                break;
            }
        }
        if (canComplete)
        {
            return Complete();
        }
        return false;
    }
}
