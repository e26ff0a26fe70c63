using UnityEngine;
using Core;

/// <summary>
/// Class used to datas the characters.
/// </summary>
class CharacterData : AUnlockable
{
    /// <summary>
    /// Number of flaps the character should give at worst.
    /// </summary>
    public int maxBoost;

    /// <summary>
    /// Min weight the character could be.
    /// </summary>
    public float minWeight = 5f;

    /// <summary>
    /// Max weight the charcter could be;
    /// </summary>
    public float maxWeight = 10f;

    /// <summary>
    /// The character proper name loc key (easier to localize now)
    /// </summary>
    public string nameLocalizationKey = "PlaceHolderName";

    /// <summary>
    /// The package name is also it s ID.
    /// </summary>
    protected string SaveKeyName = string.Empty;

    /// <summary>
    /// Initial number of big mac you could eat and still be alive.
    /// </summary>
    public int baseHitpoints = 3;

    /// <summary>
    /// The name of the sprite for the icon in mainmenu and spray bonus screen.
    /// </summary>
    public string gameSpriteName = string.Empty;

    /// <summary>
    /// dancePrefab.
    /// </summary>
    public GameObject dancePrefab;

    /// <summary>
    /// runPrefab.
    /// </summary>
    public GameObject runPrefab;

    /// <summary>
    /// menuPrefab.
    /// </summary>
    public GameObject menuPrefab;

    /// <summary>
    /// ingamePrefab.
    /// </summary>
    public GameObject ingamePrefab;

    /// <summary>
    /// resultPrefab.
    /// </summary>
    public GameObject resultPrefab;

    /// <summary>
    /// gets the character ID.
    /// </summary>
    internal string SaveKey
    {
        get { return SaveKeyName; }
        set { SaveKeyName = value; }
    }

    /// <summary>
    /// Description of the character.
    /// </summary>
    internal string Description = string.Empty;

    /// <summary>
    /// Current weight, as a ratio between min and max weight.
    /// </summary>
    internal float WeightRatio;

    /// <summary>
    /// Whether the character is locked.
    /// </summary>
    internal bool IsLocked = true;

    /// <summary>
    /// Weight scale.
    /// </summary>
    internal float WeightScale;

    /// <summary>
    /// Tier of the character.
    /// </summary>
    internal int Tier;

    /// <summary>
    /// Things to do when unlocking the asset.
    /// </summary>
    /// <param name="p_moneySpent">How much we spent to unlock the asset.</param>
    internal override void ApplyUnlock(int p_moneySpent)
    {
        // if we buy it - it is unlocked!
        IsLocked = false;

        PlayerProfile p_account = ServiceLocator<GameContext>.Instance.Profiles.GetValue();
        CharacterRecord p_gamePackage;
        // TryGetValue leaves the record null when SaveKey is absent. A record is added only then,
        // so unlocking again keeps the existing one.
        p_account.GamesPackages.TryGetValue(SaveKey, out p_gamePackage);
        if (p_gamePackage == null)
        {
            p_account.GamesPackages.Add(SaveKey, new CharacterRecord(SaveKey));
        }
    }

    /// <summary>
    /// Get the predicted value.
    /// </summary>
    /// <param name="p_weight">The weight in kilograms</param>
    /// <returns>a float between 1 and 0</returns>
    internal float WeightToRatio(float p_weight)
    {
        // Clamped to 0..1. With the defaults 5 and 10 kg, 7.5 kg gives 0.5; this is the inverse of
        // CurrentWeight.
        if (p_weight > maxWeight)
        {
            return 1;
        }

        if (p_weight < minWeight)
        {
            return 0;
        }

        float actualWeight = p_weight - minWeight;
        return actualWeight / (maxWeight - minWeight);
    }

    /// <summary>
    /// Gets the number of flaps it could give, with bonuses.
    /// </summary>
    internal int CurrentBoost
    {
        get
        {
            // Boost falls linearly with weight: the lightest weight gives maxBoost, the heaviest
            // 0, then BoostBonus is added. maxBoost 1000 at ratio 0.25 gives 750 plus the bonus;
            // the cast truncates.
            float maxWeightCaracter = this.maxWeight - this.minWeight;
            float actualWeightCarac = CurrentWeight - this.minWeight;
            int returnvalue = (int)((1 - (actualWeightCarac / maxWeightCaracter)) *
                          this.maxBoost);
            returnvalue += ServiceLocator<GameContext>.Instance.FitFlapGameDatasManager.BoostBonus;
            return returnvalue;
        }
    }

    /// <summary>
    /// Gets the current weight.
    /// </summary>
    internal float CurrentWeight
    {
        get
        {
            float weightDiff = this.maxWeight - this.minWeight;
            // Ratio 0 is minWeight and ratio 1 is maxWeight: 0.5 with 5 and 10 kg gives 7.5 kg.
            float carac = (WeightRatio * weightDiff) + this.minWeight;
            return carac;
        }
    }

    /// <summary>
    /// Gets the maxboost with bonuses.
    /// </summary>
    internal int MaxBoostWithBonus
    {
        get
        {
            return this.maxBoost + ServiceLocator<GameContext>.Instance.FitFlapGameDatasManager.BoostBonus;
        }
    }

    /// <summary>
    /// Distance at which the flight starts, after the boost of the run up.
    /// </summary>
    internal float initialScore
    {
        get
        {
            // The run starts at the same distance as the current boost.
            return this.CurrentBoost;
        }
    }

    /// <summary>
    /// Gets the baseHitpoints with bonuses.
    /// </summary>
    internal int TotalHitpoints
    {
        get
        {
            return this.baseHitpoints + ServiceLocator<GameContext>.Instance.FitFlapGameDatasManager.BottleHitpointBonus;
        }
    }

    /// <summary>
    /// Gets the change of flaps if the weight changes by the given value.
    /// </summary>
    /// <param name="value">the weight change</param>
    /// <returns>the change of flaps.</returns>
    internal int BoostChangeForWeight(float value)
    {
        // The new weight is clamped, and BoostBonus cancels out in the difference. Range 5 to 10
        // kg, maxBoost 1000, current 7.5 kg (500): a change of -1 gives 6.5 kg (700), so this
        // returns 200. Losing weight gives a positive change.
        int prev = this.CurrentBoost;
        float weightDiff = this.maxWeight - this.minWeight;
        float newWeight = this.CurrentWeight + value;
        if (newWeight < minWeight)
        {
            newWeight = minWeight;
        }
        else if (newWeight > maxWeight)
        {
            newWeight = maxWeight;
        }
        float carac = newWeight - this.minWeight;
        int returnvalue = (int)((1 - carac / weightDiff) *
                          this.maxBoost);
        returnvalue += ServiceLocator<GameContext>.Instance.FitFlapGameDatasManager.BoostBonus;
        returnvalue -= prev;
        return returnvalue;
    }
}
