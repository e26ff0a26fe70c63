namespace Core
{
    /// <summary>
    /// Base of the settings objects held by the GameContext (AudioSettings).
    /// </summary>
    class SettingsBase
    {
    }
}
