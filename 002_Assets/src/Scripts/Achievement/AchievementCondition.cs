using UnityEngine;

/// <summary>
/// One condition of a group achievement: the number of completions of another achievement compared with a level.
/// </summary>
[System.Serializable]
class AchievementCondition
{
    /// <summary>
    /// Must be set. GroupAchievement reads its Data with no null check.
    /// </summary>
    public BasicAchievement achievement;
    [Tooltip("How the completion count of the achievement is compared with the target level.")]
    public Comparison.Operator comparison = Comparison.Operator.GreaterOrEqual;
    [Tooltip("The completion count the achievement is compared with.")]
    public int targetLevel = 1;
}
