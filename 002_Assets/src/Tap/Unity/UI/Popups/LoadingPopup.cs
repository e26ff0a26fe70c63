/*
 * Popup with a title, message, dismiss button and spinning loader. The static Show calls build a
 * PopupRequest named LoadingPopup, optionally resolving the texts as localization keys, and hand
 * it to the popup manager. ApplyData fills the labels and disables the dismiss button when
 * interactions are locked.
 */
using UnityEngine;
using Core;

class LoadingPopup : BKPopup {

	#region UI members
	public UILabel titleLabel;
	public UILabel messageLabel;
	public UISprite loaderSprite;
	public BKButton dismissButton;
	#endregion

	#region Public members
	public float spinningSpeed = 1.0f;
	/// <summary>
	/// Rotation is applied in chunks of this many degrees. At 0 or less, the loader turns by
	/// whatever has built up every frame.
	/// </summary>
	public float spinThreshold;
	#endregion

	#region Private members
	float m_Degree;
	#endregion

	#region Public methods
	static internal void Show(string title, string message, string buttonMessage, bool lockInteractions, bool islocalization = false){
		Show(title,message,buttonMessage,lockInteractions,string.Empty,islocalization);
	}

	static internal void Show(string title, string message, string buttonMessage, bool lockInteractions,string sprite, bool islocalization = false){
		PopupRequest e=new PopupRequest();
		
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
		
		e.LockInteractions = lockInteractions;
		e.ContentSprite = sprite;
		e.PopupToOpen = "LoadingPopup";
		ServiceLocator<GameContext>.Instance.Popups.RequirePopup(e);
	}

	#endregion

	#region Events methods
	internal override void ApplyData (PopupRequest e) {
		titleLabel.text = e.Title;
		messageLabel.text = e.Message;
		dismissButton.tooltipLabel.text = e.ButtonMessage;
		dismissButton.enabled = !e.LockInteractions;
	}
	#endregion

	#region Mono section
	void Update() {
		// The magnitude of spinningSpeed is turns per second. With speed 1 at 60 frames per second
		// this adds 6 degrees a frame, so a threshold of 45 is passed on the 8th frame at 48,
		// rotating 45 and keeping 3.
		m_Degree += Time.deltaTime * (360.0f * Mathf.Abs(spinningSpeed));
		if(m_Degree > spinThreshold)
		{
			if(spinThreshold > 0.0f)
			{
				// The sign of spinningSpeed picks the direction, with a positive speed turning by
				// negative angles around the forward axis.
				loaderSprite.transform.Rotate(-spinThreshold * Vector3.forward * Mathf.Sign(spinningSpeed));
                m_Degree -= spinThreshold;
            } else
            {
                loaderSprite.transform.Rotate(-m_Degree * Vector3.forward * Mathf.Sign(spinningSpeed));
                m_Degree = 0;
			}
		}
	}
	#endregion
}
