/*
 * Calibration panel that adds a countdown shown once per second and two distance prompts.
 * UpdateCountdownIfChanged redraws only when the rounded-up time changes. UpdateCountdown shows
 * the current second on one sprite and the second before it on another. GoBack and ComeCloser can
 * only be toggled after MarkStarted, which nothing here resets.
 */
using UnityEngine;
using System.Collections.Generic;

internal class GameCalibrationPanel : FitFlapCalibrationPanel {

    // PUBLIC VARIABLES
	public List<GameObject> DisplayBeforeMoving;
	public List<GameObject> DisplayWhileMoving;
	public GameObject GoBack;
	public GameObject ComeCloser;
	public UILabel Timer;
	public UISprite currentCountdownSprite;
    public UISprite previousCountdownSprite;
    
	// PRIVATE VARIABLES
	private float fTime = 0f;
	private bool bFeedbackActivated = false;

	//#################### INTERNAL METHODS ####################
	internal void Reset()
	{
	}

	internal void MarkStarted()
	{
		if (bFeedbackActivated != true)
		{
			bFeedbackActivated = true;
		}
	}

	/// <summary>
	/// With a countdown of 5 and 3.4 seconds left, current shows Texte_4 and previous shows
	/// Texte_5, both replayed. At 5 or more, only the full count shows, with its tweeners snapped
	/// to their end. At 0 or below, only the previous sprite stays, showing Texte_1 for 0 seconds.
	/// </summary>
	internal void UpdateCountdown(float _fLeftTime, float _fCountDownTime)
	{

        if (_fLeftTime > 0 && _fLeftTime < _fCountDownTime)
        {
            previousCountdownSprite.enabled = true;
            currentCountdownSprite.enabled = true;
            currentCountdownSprite.spriteName = "Texte_" + Mathf.CeilToInt(_fLeftTime).ToString();
            foreach (var tweener in currentCountdownSprite.GetComponents<UITweener>())
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
            previousCountdownSprite.enabled = true;
            previousCountdownSprite.spriteName = "Texte_" + Mathf.CeilToInt(_fLeftTime + 1).ToString();
            foreach (var tweener in previousCountdownSprite.GetComponents<UITweener>())
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
        else if (_fLeftTime >= _fCountDownTime)
        {
            currentCountdownSprite.enabled = true;
            currentCountdownSprite.spriteName = "Texte_" + Mathf.CeilToInt(_fCountDownTime);
            foreach (var tweener in currentCountdownSprite.GetComponents<UITweener>())
                tweener.Sample(1f, true);
            previousCountdownSprite.enabled = false;
        }
        else if (_fLeftTime <= 0)
        {
            currentCountdownSprite.enabled = false;
            previousCountdownSprite.spriteName = "Texte_" + Mathf.CeilToInt(_fLeftTime + 1);
            previousCountdownSprite.enabled = true;
            foreach (var tweener in previousCountdownSprite.GetComponents<UITweener>())
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
    }

    internal void SetGoBackVisible(bool a_bActive)
	{
		// Requests made before MarkStarted are ignored rather than queued.
		if (GoBack.activeInHierarchy != a_bActive)
		{
			if (bFeedbackActivated)
			{
				GoBack.SetActive(a_bActive);
			}
		}

	}

	internal void SetComeCloserVisible(bool a_bActive)
	{
		if (ComeCloser.activeInHierarchy != a_bActive)
		{
			if (bFeedbackActivated)
			{
				ComeCloser.SetActive(a_bActive);
			}
		}
	}

	/// <summary>
	/// fTime starts at 0, so a first call with 0 seconds left draws nothing. Going from 3.2 to 2.9
	/// seconds changes the ceiling from 4 to 3 and redraws.
	/// </summary>
	internal void UpdateCountdownIfChanged(float _fLeftTime, float _fCountDownTime)
	{
		// only one image per second
		if (Mathf.CeilToInt(_fLeftTime) != Mathf.CeilToInt(fTime))
		{
			UpdateCountdown(_fLeftTime, _fCountDownTime);
		}
		fTime = _fLeftTime;
	}
}
