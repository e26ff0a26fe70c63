using UnityEngine;

/// <summary>
/// Level datas.
/// </summary>
public class LevelData : AUnlockable
{
    /// <summary>
    /// Level name localization key.
    /// </summary>
    public string nameLocalizationKey = "PlaceHolderName";

    /// <summary>
    /// Scene to load for this level.
    /// </summary>
    public string sceneName = "TonicBirdGameMode";

    /// <summary>
    /// Whether the level is locked.
    /// </summary>
    internal bool IsLocked = true;

    /// <summary>
    /// Things to do when you unlocked the asset.
    /// </summary>
    /// <param name="p_moneySpent">How much you spent to unlock the asset.</param>
    internal override void ApplyUnlock(int p_moneySpent)
    {
        // if we buy it - it is unlocked!
        this.IsLocked = false;
    }
}
