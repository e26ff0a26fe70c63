using System.Collections.Generic;
using Core;

/// <summary>
/// The character source: the registered characters (FitFlapGameDatasManager) by key, by index and the one chosen
/// in the profile; keeps their weights in the profile's records.
/// </summary>
class PlayerCharacterManager
{
    private Dictionary<string, CharacterData> Characters
    {
        get { return ServiceLocator<GameContext>.Instance.FitFlapGameDatasManager.Characters; }
    }

    /// <summary>
    /// The character chosen in the current profile.
    /// </summary>
    internal CharacterData GetCurrentCharacter()
    {
        return GetData(ServiceLocator<GameContext>.Instance.Profiles.GetValue().AvatarName);
    }

    /// <summary>
    /// The character of that registration index.
    /// </summary>
    internal CharacterData GetCharacter(int index)
    {
        return new List<CharacterData>(Characters.Values)[index];
    }

    /// <summary>
    /// The character of that key, null if none is registered under it.
    /// </summary>
    internal CharacterData GetData(string key)
    {
        CharacterData character;
        Characters.TryGetValue(key, out character);
        return character;
    }

    /// <summary>
    /// The keys of the registered characters, in registration order.
    /// </summary>
    internal List<string> GetPlayersIdentifiers()
    {
        return new List<string>(Characters.Keys);
    }

    internal string GetCharacterName()
    {
        return GetCurrentCharacter().SaveKey;
    }

    /// <summary>
    /// Writes the chosen character's weight into its profile record.
    /// </summary>
    internal void SaveCurrentCharacter()
    {
        string key = ServiceLocator<GameContext>.Instance.Profiles.GetValue().AvatarName;
        SaveCharacter(key, GetData(key));
    }

    /// <summary>
    /// Writes every character's weight into its profile record.
    /// </summary>
    internal void Update()
    {
        foreach (KeyValuePair<string, CharacterData> character in Characters)
        {
            SaveCharacter(character.Key, character.Value);
        }
    }

    private void SaveCharacter(string key, CharacterData character)
    {
        Dictionary<string, CharacterRecord> records = ServiceLocator<GameContext>.Instance.Profiles.GetValue().MapGainWeightMessageData;
        CharacterRecord record;
        if (!records.TryGetValue(key, out record))
        {
            record = new CharacterRecord(key);
            records.Add(key, record);
        }
        record.CurrentWeight = character.WeightRatio;
    }
}
