/*
 * Loading screen that shows the tutorial sprite and description for the game mode in
 * BKLoadingScreen.ModeInfo each time it is enabled. Both keys are built from the upper-cased mode
 * name. The two setters toggle the Go button and loading label, calling SetActive only when the
 * state actually changes.
 */
using UnityEngine;

class TipsLoadingScreen : BKLoadingScreen {

	[Tooltip("use sprite named : HUD_<GAMEMODENAME>_TUTO_SPRITE")]
	public UISprite tutoSprite;
	[Tooltip("use Localization key named : HUD_<GAMEMODENAME>_TUTO_DESC")]
	public UILabel tutoLabel;
	[Tooltip("Button must have Continue event")]
	public GameObject Gobutton;
	public GameObject LoadingLabel;
	
	protected override void Awake(){
		base.Awake ();
	}

	// The overlay is kept from one loading to the next: the tip is the one of the game mode being loaded.
	void OnEnable(){
		if(tutoSprite != null) {
			// For a mode named Duel this reads key HUD_DUEL_TUTO_SPRITE and uses its localized
			// value as the sprite name.
			tutoSprite.spriteName = Localization.Get("HUD_" + BKLoadingScreen.ModeInfo.CurrentGameMode.ToUpper() + "_TUTO_SPRITE");
		}
		
		if(tutoLabel != null) {
			tutoLabel.text =  Localization.Get("HUD_" + BKLoadingScreen.ModeInfo.CurrentGameMode.ToUpper() + "_TUTO_DESC");
		}
	}

	internal void SetGoButtonVisible(bool isVisible){
		if(Gobutton != null){
			if(Gobutton.activeSelf != isVisible) Gobutton.SetActive(isVisible);
		}
	}

	internal void SetLoadingLabelVisible(bool isVisible){
		if(LoadingLabel != null){
			if(LoadingLabel.activeSelf != isVisible) LoadingLabel.SetActive(isVisible);
		}
	}

}
