/*
 * Popup with a title, message, one button label and an optional content sprite. Show builds a
 * PopupRequest named MessagePopup, optionally resolving the texts as localization keys, and passes
 * it to the popup manager. ApplyData uses the message label laid out beside the sprite when a
 * sprite name is given, and otherwise the plain label with the sprite hidden.
 */
using UnityEngine;
using Core;

class MessagePopup : BKPopup {
	#region UI members
	public UILabel titleLabel;
	public UILabel noSpriteMessageLabel;
	public UILabel withSpriteMessageLabel;
	public UISprite contentSprite;
	public UILabel buttonMessage;
	#endregion
	#region Public methods

	static internal void Show(string title, string message, string buttonMessage, bool islocalization = false){
		// string.Empty here is what selects the no-sprite layout in ApplyData.
		Show(title,message,buttonMessage,string.Empty,islocalization);
	}

	static internal void Show(string title, string message, string buttonMessage, string sprite, bool islocalization = false){
		PopupRequest e = new PopupRequest();
		if(islocalization)
		{
			e.Message = Localization.Get(message);
			e.Title = Localization.Get(title);
			e.ButtonMessage = Localization.Get(buttonMessage);
		}else{
			e.Message = message;
			e.Title = title;
			e.ButtonMessage = buttonMessage;
		}

		e.ContentSprite = sprite;
		e.PopupToOpen = "MessagePopup";
		ServiceLocator<GameContext>.Instance.Popups.RequirePopup(e);
	}
	#endregion

	#region Events methods
	internal override void ApplyData(PopupRequest e)
	{
		// ContentSprite must not be null, since its Length is read directly.
		if(e.ContentSprite.Length > 0) {
			noSpriteMessageLabel.enabled = false;
			withSpriteMessageLabel.enabled = true;
			contentSprite.enabled = true;
			
			titleLabel.text = e.Title;
			withSpriteMessageLabel.text = e.Message;
			buttonMessage.text = e.ButtonMessage;
			contentSprite.spriteName = e.ContentSprite;
		}
		else {
			noSpriteMessageLabel.enabled = true;
			withSpriteMessageLabel.enabled = false;
			contentSprite.enabled = false;
			
			titleLabel.text = e.Title;
			noSpriteMessageLabel.text = e.Message;
			buttonMessage.text = e.ButtonMessage;
		}
	}
	#endregion
}
