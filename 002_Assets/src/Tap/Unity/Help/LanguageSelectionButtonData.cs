/// <summary>
/// A language of the language carousel: its key (a known language of Localization) and its flag sprite.
/// </summary>
class LanguageSelectionButtonData
{
	internal string LanguageKey;
	internal string FlagSprite;
}
