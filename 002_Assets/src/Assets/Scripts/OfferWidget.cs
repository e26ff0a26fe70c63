using UnityEngine;
using Core;

/// <summary>
/// One achievement of the achievements wall: its title, description and progress, a Claim button while a reward
/// is waiting and an Action button leading to where it is earned. The buttons send "Claim" / "Action" with the
/// achievement's key.
/// </summary>
class OfferWidget : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel descriptionLabel;
    public UILabel progressLabel;
    public UISprite iconSprite;
    public BKButton actionButton;
    public BKButton claimButton;

    EAchievementKey m_achievementKey;

    internal EAchievementKey achievementKey
    {
        get { return m_achievementKey; }
        set { m_achievementKey = value; }
    }

    void OnEnable()
    {
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("CreditChange", OnDataChanged);
        OnDataChanged(null);
    }

    void OnDisable()
    {
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("CreditChange", OnDataChanged);
    }

    /// <summary>
    /// Shows the achievement's current data.
    /// </summary>
    internal void OnDataChanged(BKEventParameter a_parameter)
    {
        BasicAchievement achievement = ServiceLocator<GameContext>.Instance.AchievementManager.GetAchievementEntry(m_achievementKey);

        titleLabel.text = achievement.Title;
        descriptionLabel.text = achievement.Description;
        progressLabel.text = GetProgress(achievement);
        iconSprite.spriteName = achievement.spriteName;

        claimButton.eventKey = "Claim";
        claimButton.strArg = m_achievementKey.ToString();
        claimButton.gameObject.SetActive(achievement.IsClaimable());

        actionButton.eventKey = "Action";
        actionButton.strArg = m_achievementKey.ToString();
        actionButton.gameObject.SetActive(!achievement.IsClaimable() && achievement.CanComplete() && achievement.action != MenuItem.None);
    }

    /// <summary>
    /// "done / target" for the achievements that count towards a target, "0 / 1" or "1 / 1" for the others.
    /// </summary>
    static string GetProgress(BasicAchievement a_achievement)
    {
        TargetAchievement target = a_achievement as TargetAchievement;
        if (target != null)
        {
            AccumulationAchievementData accumulation = a_achievement.Data as AccumulationAchievementData;
            float done = accumulation != null ? accumulation.totalAccumulation : a_achievement.GetData<TargetAchievementData>().bestScore;
            return Mathf.FloorToInt(done).ToString() + " / " + Mathf.FloorToInt(target.GetTargetScore()).ToString();
        }

        return (a_achievement.IsAchieved() ? "1" : "0") + " / 1";
    }
}
