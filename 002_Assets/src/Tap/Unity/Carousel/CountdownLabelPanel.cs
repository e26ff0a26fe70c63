/*
 * Shows a countdown number, or the localized GAME_GO_HUD text at zero or below. Its tweens replay
 * only when the number changes, while the colour is applied to the label and background on every
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

class CountdownLabelPanel : BKPanel {

	public UILabel countLabel;
	public UISprite spriteBackground;
	public List<UITweener> tweens;
	int m_lastDisplayedNumber = -1;

	internal void ShowCount(int v_toDisplay, Color v_color) {
		if (v_toDisplay != m_lastDisplayedNumber) {
			foreach (UITweener tween in tweens) {
				tween.ResetToBeginning();
				tween.PlayForward();
			}
			
			m_lastDisplayedNumber = v_toDisplay;
			countLabel.text = m_lastDisplayedNumber > 0 ? m_lastDisplayedNumber.ToString() : Localization.Get("GAME_GO_HUD");
		}
		
		countLabel.color = v_color;
		spriteBackground.color = v_color;
	}
}
