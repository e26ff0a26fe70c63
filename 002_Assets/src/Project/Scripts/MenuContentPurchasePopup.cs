using UnityEngine;
using Core;

/// <summary>
/// Offers to buy a content package (e.g. "instantfit"); its buy button asks to buy it with real money.
/// </summary>
class MenuContentPurchasePopup : BKPanel
{
    public UILabel titleLabel;
    public UILabel priceLabel;
    [Tooltip("Sends \"BuyWithRealMoney\" with the package id.")]
    public BKButton buyButton;

    /// <summary>
    /// Shows the package a_productId (name and price) and readies the buy button for it.
    /// </summary>
    internal void PurchaseContent(string a_productId)
    {
        Package package = ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage(a_productId);

        titleLabel.text = package != null ? package.StoreName : a_productId;
        priceLabel.text = package != null ? package.StorePrice : string.Empty;

        buyButton.eventKey = "BuyWithRealMoney";
        buyButton.strArg = a_productId;
    }
}
