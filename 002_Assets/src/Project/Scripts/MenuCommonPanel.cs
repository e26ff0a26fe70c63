using UnityEngine;
using Core;

/// <summary>
/// The header of every menu screen: coins, menu bar, achievement badge, more games and the tutorial arrows.
/// </summary>
class MenuCommonPanel : BKMenuPanel
{
    public TelescopicBar telescopicBar;
    public UILabel coinsLabel;
    [Tooltip("The badge showing how many achievements can be claimed.")]
    public UILabel achievementCountLabel;
    public BKButton moreGamesWidget;
    public GameObject nextStepButton;
    public GameObject previousStepButton;

    /// <summary>
    /// Shows the coin balance.
    /// </summary>
    internal void SetFlapsCount(int a_coins)
    {
        coinsLabel.text = a_coins.ToString();
    }

    /// <summary>
    /// Called once a purchase with coins is answered: shows the balance the store now holds.
    /// </summary>
    internal void OnCoinPurchaseDone()
    {
        SetFlapsCount(ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()));
    }

    /// <summary>
    /// Shows how many achievements can be claimed; the badge is hidden when there is none.
    /// </summary>
    internal void UpdateAchievementCount(int a_count)
    {
        achievementCountLabel.text = a_count.ToString();
        achievementCountLabel.gameObject.SetActive(a_count > 0);
    }
}
