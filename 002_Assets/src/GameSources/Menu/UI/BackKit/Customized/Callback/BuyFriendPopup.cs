using UnityEngine;
using Core;

/// <summary>
/// The call-to-action popup offering to buy a friend (a character): its description, price and characteristics.
/// </summary>
class BuyFriendPopup : BKPanel
{
    public UILabel descriptionLabel;
    public UILabel priceLabel;
    public UILabel boostLabel;
    public UILabel weightLabel;
    public UILabel hitpointsLabel;
    public UILabel characterDescriptionLabel;

    internal void SetDescriptionLocalizationKey(string a_key)
    {
        descriptionLabel.text = Localization.Get(a_key);
    }

    /// <summary>
    /// Shows the price of the package named a_packageName.
    /// </summary>
    internal void SetPackagePriceName(string a_packageName)
    {
        Package package = ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage(a_packageName);
        priceLabel.text = package != null ? package.StorePrice : string.Empty;
    }

    internal void SetPopupCaracteristics(string a_boost, string a_weight, string a_hitpoints, string a_description)
    {
        boostLabel.text = a_boost;
        weightLabel.text = a_weight;
        hitpointsLabel.text = a_hitpoints;
        characterDescriptionLabel.text = a_description;
    }
}
