/*
 * Carousel button for one language: ApplyLanguageData sets its flag sprite and stores a language
 * key, which each broadcast event then carries as its string parameter.
 */
using UnityEngine;

class LanguageSelectionButton : CarouselButton 
{
	string languageCode;
	UISprite flag;
	
	//--------------------------------------------------
	//-------------- Event Listeners -------------------
	//--------------------------------------------------
	protected override void BroadcastEvent(BKEventParameter args) 
	{
		// Before ApplyLanguageData runs, this sends a null string.
		args.stringParameter = languageCode;
		base.BroadcastEvent(args);
	}
	
	internal void ApplyLanguageData(LanguageSelectionButtonData data)
	{
		if (sprite) 
		{	
			sprite.spriteName = data.FlagSprite;
		}
		
		languageCode = data.LanguageKey;
	}
}
