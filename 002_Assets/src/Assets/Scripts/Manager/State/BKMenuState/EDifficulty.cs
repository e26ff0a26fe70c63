/// <summary>
/// Difficulty chosen in the settings (label key "MENU_DIFFICULTY_" + name in upper case).
/// </summary>
public enum EDifficulty
{
    Easy,
    Normal,
    Hard
}
