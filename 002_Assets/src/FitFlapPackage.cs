using UnityEngine;

/// <summary>
/// A FitFlap store package; a character package holds its CharacterData as first unlockable content.
/// </summary>
public class FitFlapPackage : Package
{
    public enum TypeOfUnlockable
    {
        Character,
        Level,
        Bonus
    }

    /// <summary>
    /// What the package unlocks: its first content's kind, Bonus when it holds none (bottles, boosts, Motion+).
    /// </summary>
    internal TypeOfUnlockable PackageType()
    {
        if (UnlockableContent.Count > 0 && UnlockableContent[0] is CharacterData)
        {
            return TypeOfUnlockable.Character;
        }
        if (UnlockableContent.Count > 0 && UnlockableContent[0] is LevelData)
        {
            return TypeOfUnlockable.Level;
        }
        return TypeOfUnlockable.Bonus;
    }
}
