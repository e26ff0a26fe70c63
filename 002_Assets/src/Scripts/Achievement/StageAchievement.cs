/*
 * Raises the target after each completion: base + flat × count + base × multiplier^count − base.
 * TryComplete keeps completing while the amount still clears the next target.
 */
using UnityEngine;

class StageAchievement : TargetAchievement
{
    public float onCompletionFlatModifier = 100;
    public float onCompletionMultiplier = 1;

    internal override float GetTargetScore()
    {
        // This uses claimedCount, whereas GetNextTargetScore uses completionCount, so the two
        // differ while completions remain unclaimed.
        return baseTargetScore + onCompletionFlatModifier * achievementData.claimedCount + baseTargetScore * Mathf.Pow(onCompletionMultiplier, achievementData.claimedCount) - baseTargetScore;
    }

    internal virtual float GetNextTargetScore()
    {
        return baseTargetScore + onCompletionFlatModifier * achievementData.completionCount + baseTargetScore * Mathf.Pow(onCompletionMultiplier, achievementData.completionCount) - baseTargetScore;
    }

    internal override bool TryComplete(float floatAmount)
    {
        var data = achievementData as TargetAchievementData;
        bool achieved = false;
        if (floatAmount > data.bestScore)
        {
            data.bestScore = floatAmount;
        }

        if (floatAmount >= GetNextTargetScore())
        {
            // Example with base 100, flat 100, multiplier 1, amount 350 and a repeatable
            // achievement: the targets are 100, 200 and 300, giving three completions, and the
            // fourth target of 400 stops the loop.
            while (floatAmount >= GetNextTargetScore())
            {
                // Complete refuses a non-repeatable achievement that has already completed, which
                // ends the loop after its single completion.
                if (!Complete())
                {
                    break;
                }
                achieved = true;
            }
        }
        return achieved;
    }
}
