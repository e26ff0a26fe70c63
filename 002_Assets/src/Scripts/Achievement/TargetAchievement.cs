/// <summary>
/// Completes when a reported amount reaches GetTargetScore, which is baseTargetScore unless
/// overridden. bestScore is updated even when the amount is below target. Awake installs
/// TargetAchievementData, which the cast in TryComplete relies on. Description substitutes the
/// target into the localized text.
/// </summary>
class TargetAchievement : BasicAchievement
{
    public float baseTargetScore;

    protected override void Awake()
    {
        achievementData = new TargetAchievementData();
    }

    internal virtual float GetTargetScore()
    {
        return baseTargetScore;
    }

    internal override bool TryComplete(float floatAmount)
    {
        var data = achievementData as TargetAchievementData;
        if (floatAmount > data.bestScore)
        {
            data.bestScore = floatAmount;
        }
        if (floatAmount >= GetTargetScore())
        {
            return Complete();
        }
        return false;
    }

    internal override string Description
    {
        get
        {
            return string.Format(Localization.Get(this.descriptionLocKey), GetTargetScore());
        }
    }
}
