using UnityEngine;

/// <summary>
/// The "purchase in progress" modal of the menu and the results screen.
/// </summary>
class MenuLoadingPopup : BKPanel
{
    public UILabel titleLabel;
    public UILabel descriptionLabel;

    /// <summary>
    /// The group of the popup's content that is turned off when the popup is used again.
    /// </summary>
    public GameObject container;

    internal void DisableContainer()
    {
        container.SetActive(false);
    }

    internal void ConfigureDescription(string titleKey, string descriptionKey)
    {
        titleLabel.text = Localization.Get(titleKey);
        descriptionLabel.text = Localization.Get(descriptionKey);
    }
}
