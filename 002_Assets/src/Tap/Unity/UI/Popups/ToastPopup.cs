/*
 * Timed message popup. Show builds a PopupRequest named ToastPopup with a message, optional sprite
 * and duration, and sends it to the popup manager. ApplyData fills the label that matches whether
 * a sprite is given and stores the duration. Each enable restarts the clock, and Update calls
 * Dismiss once the duration has passed.
 */
using UnityEngine;
using Core;

class ToastPopup : BKPopup {

	#region UI members
	public UILabel noSpriteMessageLabel;
	public UILabel withSpriteMessageLabel;
	public UISprite contentSprite;
	#endregion

	#region Private members
	/// <summary>
	/// Three seconds is used only until ApplyData copies the requested duration.
	/// </summary>
	float m_duration = 3.0f;
	float m_time;
	bool m_awaitingDismiss;
	#endregion
	#region Public methods

	static internal void Show(string message, float time, bool islocalization = false){
		Show(message,string.Empty,time,islocalization);
	}

	static internal void Show(string message, string sprite, float time, bool islocalization = false){
		PopupRequest e = new PopupRequest();

		if(islocalization)
		{
			e.Message = Localization.Get(message);
		}else {
			e.Message = message;
		}

		e.ContentSprite = sprite;
		e.Duration = time;
		e.PopupToOpen = "ToastPopup";
		ServiceLocator<GameContext>.Instance.Popups.RequirePopup(e);
	}
	#endregion

	#region Events methods
	internal override void ApplyData(PopupRequest e)
	{
		// ContentSprite must not be null; the short Show passes string.Empty to get the plain
		// layout.
		if(e.ContentSprite.Length > 0) {
			noSpriteMessageLabel.enabled = false;
			withSpriteMessageLabel.enabled = true;
			contentSprite.enabled = true;
			withSpriteMessageLabel.text = e.Message;
			contentSprite.spriteName = e.ContentSprite;
		}
		else {
			noSpriteMessageLabel.enabled = true;
			withSpriteMessageLabel.enabled = false;
			contentSprite.enabled = false;
			noSpriteMessageLabel.text = e.Message;
		}

		m_duration = e.Duration;
	}
	#endregion
	#region Mono section
	protected virtual void OnEnable() {
		m_time = 0.0f;
		m_awaitingDismiss = true;
	}

	void Update() {
		m_time += Time.deltaTime;
		if(m_time >= m_duration)
		{
			// The flag makes Dismiss run once per enable rather than on every frame after the
			// timeout. With a 2 s duration at 60 frames per second, it fires around the 120th
			// frame.
			if(m_awaitingDismiss){
				m_awaitingDismiss = false;
				Dismiss();
			}
		}
	}

	#endregion
}
