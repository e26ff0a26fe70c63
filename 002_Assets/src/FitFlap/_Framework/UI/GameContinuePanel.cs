/*
 * Revive screen: sets the cost text, picks whether the revive button or the broken heart shows,
 * and drives the countdown button and the fade tween.
 */
using UnityEngine;

class GameContinuePanel : BKPanel
{
	public GameObject skipMePlz;
	public TimedResetableRumble reviveButton;
    public GameObject BadHeart;
    public TweenAlpha tweenAlpha;

    public GameObject costGroup;
    public UILabel costLabel;
	
	internal void SetReviveCost(int iCost)
	{
        // Localization.Get returns a template whose {0} takes the cost. Here the revive button
        // shows and BadHeart hides, the reverse of SetReviveRequirement.
        costLabel.text = string.Format(Localization.Get("HUD_CONTINUE_SPEND_{0}"), iCost.ToString());

        reviveButton.button.gameObject.SetActive(true);
        BadHeart.SetActive(false);
	}

    internal void SetReviveRequirement(int iCost)
	{
        costLabel.text = string.Format(Localization.Get("HUD_CONTINUE_REQUIRES_{0}"), iCost.ToString());

        reviveButton.button.gameObject.SetActive(false);
        BadHeart.SetActive(true);
	}

    internal void ResetRevivePanel()
    {
        reviveButton.Recover();
        reviveButton.StartCounter(true);
        tweenAlpha.ResetToBeginning();
    }

    internal void ResetReviveDisabled()
    {
        reviveButton.Recover();
        reviveButton.StartCounter(true);
        tweenAlpha.ResetToBeginning();
    }

    internal void PlayReviveFade()
    {
        tweenAlpha.PlayForward();
    }
}
