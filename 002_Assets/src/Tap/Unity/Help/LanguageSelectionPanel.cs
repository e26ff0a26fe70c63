/*
 * Carousel of the known localization languages, each paired with the sprite name stored under the
 * Flag key in that same language.
 */
using UnityEngine;
using System.Collections.Generic;

class LanguageSelectionPanel : CarouselBase {

	#region private members
	private List<LanguageSelectionButtonData> m_elements = new List<LanguageSelectionButtonData>();
	#endregion

	protected override void InitializeElementList () {
		m_elements.Clear();

		// Switches Localization.language to each language in turn to read its own Flag value, then
		// restores the previous language.
		string oldLanguage = Localization.language;
		LanguageSelectionButtonData element = null;
		for(int i= 0 ; i < Localization.knownLanguages.Length ; i++)
		{
			element = new LanguageSelectionButtonData();

			Localization.language = Localization.knownLanguages[i];

			element.LanguageKey = Localization.knownLanguages[i];
			element.FlagSprite = Localization.Get ("Flag"); // use "Flag" to avoir hardcoded localization
			m_elements.Add(element);
		}
		
		Localization.language = oldLanguage;
	}
	
	protected override int GetElementCount () {
		return m_elements.Count;
	}
	
	protected override void SetButton(int ButtonIndex,int CurrentElement) {
		// Buttons must be LanguageSelectionButton instances, since the cast throws otherwise.
		if(CurrentElement < m_elements.Count)
			((LanguageSelectionButton)Buttons[ButtonIndex]).ApplyLanguageData(m_elements[CurrentElement]);
	}
}
