/*
 * Two-button confirmation popup. Show builds a PopupRequest named YesNoPopup with the title,
 * message, an optional sprite and an action string, resolving the texts as localization keys when
 * asked. The yes text travels in ButtonMessage and the no text in NoButtonMessage. ApplyData
 * copies the action to all three buttons and picks the with-sprite or plain message layout.
 */
using UnityEngine;
using Core;

class YesNoPopup : BKPopup {
	#region UI members
	public UILabel titleLabel;
	public UILabel noSpriteMessageLabel;
	public UILabel withSpriteMessageLabel;
	public UILabel yesButtonLabel;
	public UILabel noButtonLabel;
	public UISprite contentSprite;
	public BKButton yesButton;
	public BKButton noButton;
	public BKButton backgroundButton;
	#endregion

	#region Public methods
	static internal void Show(string title,string message,string YesMessage, string NoMessage, string action, bool islocalization = false) {
		Show(title,message,YesMessage,NoMessage,action,string.Empty,islocalization);
	}
	static internal void Show(string title,string message,string YesMessage, string NoMessage, string action, string sprite, bool islocalization = false) {
		PopupRequest e = new PopupRequest();
		// The action is stored untranslated even when the texts are localization keys.
		e.Action = action;
		
		if(islocalization)
		{
			e.Message = Localization.Get(message);
			e.Title = Localization.Get(title);
			e.NoButtonMessage = Localization.Get(NoMessage);
			e.ButtonMessage = Localization.Get(YesMessage);
		}else{
			e.Message = message;
			e.Title = title;
			e.NoButtonMessage = NoMessage;
			e.ButtonMessage = YesMessage;
			
		}

		e.ContentSprite = sprite;
		e.PopupToOpen = "YesNoPopup";
		ServiceLocator<GameContext>.Instance.Popups.RequirePopup(e);
	}			
	#endregion

	#region Events methods
	internal override void ApplyData(PopupRequest e)
	{
		// The yes, no and background buttons all carry the same strArg, so only the button pressed
		// tells the answers apart.
		yesButton.strArg = e.Action;
		noButton.strArg = e.Action;
		backgroundButton.strArg = e.Action;

		// ContentSprite must not be null. An empty name selects the plain layout and hides the
		// sprite, while the title and both button labels are filled in either case.
		if(e.ContentSprite.Length > 0) {
			noSpriteMessageLabel.enabled = false;
			withSpriteMessageLabel.enabled = true;
			contentSprite.enabled = true;

			titleLabel.text = e.Title;
			withSpriteMessageLabel.text = e.Message;
			yesButtonLabel.text = e.ButtonMessage;
			noButtonLabel.text = e.NoButtonMessage;
			contentSprite.spriteName = e.ContentSprite;
		}
		else {
			noSpriteMessageLabel.enabled = true;
			withSpriteMessageLabel.enabled = false;
			contentSprite.enabled = false;

			titleLabel.text = e.Title;
			noSpriteMessageLabel.text = e.Message;
			yesButtonLabel.text = e.ButtonMessage;
			noButtonLabel.text = e.NoButtonMessage;
		}
	}
	#endregion
}
