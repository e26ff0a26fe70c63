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
		args.endPoint = languageCode;
		base.BroadcastEvent(args);
	}
	
	internal void ApplyLanguageData(LanguageSelectionButtonData data)
	{
		if (sprite) 
		{	
			sprite.spriteName = data.flagSprite;
		}
		
		languageCode = data.languageCode;
	}
}
