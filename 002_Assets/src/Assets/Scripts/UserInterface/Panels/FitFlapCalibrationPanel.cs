/*
 * Calibration panel that shows a flap count as a sprite named Texte_ followed by the number,
 * replaying the tweeners cached from that sprite in Awake each time. Tweeners added to the sprite
 * later are not replayed.
 */
using UnityEngine;

internal class FitFlapCalibrationPanel : BKCalibrationPanel {

    // PUBLIC VARIABLES
	public UISprite flapCountSprite;
	public GameObject skipMePlz;
	
	// PRIVATE VARIABLES
	private UITweener[] uiTweeners;
    
    // UNITY EVENTS
    protected override void Awake()
    {
        base.Awake();
        uiTweeners = flapCountSprite.GetComponents<UITweener>();
    }

	// INTERNAL METHODS
	internal void ShowFlapCount(int a_iFlapCount)
	{
		foreach(var tweener in uiTweeners)
		{
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
		flapCountSprite.spriteName = "Texte_" + a_iFlapCount;
	}
}
