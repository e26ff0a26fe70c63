using System.Collections.Generic;
using Core;

/// <summary>
/// The game's data: the registered characters (by package name) and, inherited from Core.AudioSettings, the
/// bonuses of the bought bottles and boosts.
/// </summary>
class FitFlapGameDatasManager : Core.AudioSettings
{
    /// <summary>
    /// The registered characters by key, in registration order.
    /// </summary>
    internal Dictionary<string, CharacterData> Characters
    {
        get { return CharacterByName; }
    }

    /// <summary>
    /// Registers the character of a character package under the package name, with the weight saved in the
    /// profile (a character never saved starts with a fresh record).
    /// </summary>
    internal void RegisterCharacter(FitFlapPackage package)
    {
        CharacterData character = (CharacterData)package.UnlockableContent[0];
        CharacterByName[package.PackageName] = character;

        PlayerProfile profile = ServiceLocator<GameContext>.Instance.Profiles.GetValue();
        CharacterRecord record;
        if (!profile.MapGainWeightMessageData.TryGetValue(package.PackageName, out record))
        {
            record = new CharacterRecord(package.PackageName);
            profile.MapGainWeightMessageData.Add(package.PackageName, record);
        }
        character.WeightRatio = record.CurrentWeight;
    }

    /// <summary>
    /// Adds flaps (the coin currency) to the player's stock.
    /// </summary>
    internal void AddFlapsInStock(int flaps)
    {
        ServiceLocator<GameContext>.Instance.StoreDatasManager.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), flaps);
    }
}
