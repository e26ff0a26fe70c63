/// <summary>
/// Stores the highest amount seen in the accumulation data. Because &amp;&amp; short-circuits,
/// Complete runs at most once per call, and only when that best reaches GetNextTargetScore.
/// </summary>
class BestStageAchievement : AccumulationStageAchievement
{
    internal override bool TryComplete(float floatAmount)
    {
        var data = GetData<AccumulationAchievementData>();
        if (data.totalAccumulation < floatAmount)
        {
            data.totalAccumulation = floatAmount;
        }
        return data.totalAccumulation >= GetNextTargetScore() && Complete();
    }
}
