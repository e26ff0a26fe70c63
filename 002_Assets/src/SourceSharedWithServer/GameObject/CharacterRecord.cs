using System;

/// <summary>
/// Saved record of a character (or of an owned package): its weight and when it last gained weight.
/// </summary>
class CharacterRecord
{
    /// <summary>
    /// Key of the character or package.
    /// </summary>
    internal string SaveKey;

    /// <summary>
    /// When the character last gained weight (weight gain counts the hours since then).
    /// </summary>
    internal DateTime FirstLaunchSinceLastWeightGain;

    /// <summary>
    /// Current weight, as a ratio between min and max weight (a new character starts at its max weight).
    /// </summary>
    internal float CurrentWeight = 1f;

    internal CharacterRecord(string saveKey)
    {
        SaveKey = saveKey;
        FirstLaunchSinceLastWeightGain = DateTime.Now;
    }

    internal void Save(TinyXmlWriter writer)
    {
        writer.WriteValue("sCrK", SaveKey);
        writer.WriteValue("dCrWG", FirstLaunchSinceLastWeightGain);
        writer.WriteValue("fCrW", CurrentWeight);
    }

    internal void Load(TinyXmlReader reader)
    {
        reader.ReadString("sCrK", out SaveKey);
        reader.ReadDateTime("dCrWG", out FirstLaunchSinceLastWeightGain);
        reader.ReadFloat("fCrW", out CurrentWeight);
    }
}
