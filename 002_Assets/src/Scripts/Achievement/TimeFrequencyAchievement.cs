/*
 * Limits completion to once per periodHours. After the first completion, events that arrive within
 * the period since lastCompletion are rejected, and each successful completion restarts the
 * period.
 */
using System;
using UnityEngine;

class TimeFrequencyAchievement : BasicAchievement
{
    [Tooltip("The hours that must pass after a completion before this achievement can be completed again.")]
    public float periodHours = 24f;

    protected override void Awake()
    {
        achievementData = new TimeFrequencyAchievementData();
    }

    /// <summary>
    /// Completes this achievement on its event, at most once per period.
    /// </summary>
    internal override bool TryComplete()
    {
        var data = GetData<TimeFrequencyAchievementData>();
        // The first completion skips the wait because IsAchieved is still false. For example, a
        // completion 10 hours ago with a 24-hour period is rejected.
        if (IsAchieved() && (DateTime.Now - data.lastCompletion).TotalHours < periodHours)
        {
            return false;
        }
        if (Complete())
        {
            // The timestamp is set only when Complete succeeds, so a refused completion does not
            // restart the period.
            data.lastCompletion = DateTime.Now;
            return true;
        }
        return false;
    }
}
