using UnityEngine;
using Core;

/// <summary>
/// Lets the player choose how to play: Motion, Touch or Dance ("ModeSelect" with the mode's name).
/// </summary>
class MenuModeSelectionPopup : BKPanel
{
    [Tooltip("The Dance (sweat room) choice.")]
    public GameObject sweatZone;
    [Tooltip("Shown on the Dance choice while the package that unlocks it is not owned.")]
    public GameObject sweatLock;
    public UILabel sweatPriceLabel;

    /// <summary>
    /// Shows the Dance choice, locked with the price of a_unlockPackage unless it is owned.
    /// </summary>
    internal void ShowSweatZone(Package a_unlockPackage)
    {
        bool isLocked = !ServiceLocator<GameContext>.Instance.StoreDatasManager.IsPackageUnlocked(a_unlockPackage);

        sweatZone.SetActive(true);
        sweatLock.SetActive(isLocked);
        sweatPriceLabel.text = a_unlockPackage != null ? a_unlockPackage.StorePrice : string.Empty;
        sweatPriceLabel.gameObject.SetActive(isLocked);
    }
}
