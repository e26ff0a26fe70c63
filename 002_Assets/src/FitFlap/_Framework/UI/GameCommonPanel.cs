/*
 * Shows the in-run HUD shared by the FitFlap states: the home button, the flaps count, the
 * distance and the feedback group, each switched with SetActive by the states. Numbers are
 * formatted with one NumberFormatInfo built in Awake.
 */
using UnityEngine;
using System.Globalization;
using Core;

class GameCommonPanel : BKPanel
{
    public UILabel flapsLabel;
    public UILabel distanceLabel;

    public TweenColor distanceColorTweener;
    public TweenScale distanceScaleTweener;
    public Transform flapsFtLocator;

    NumberFormatInfo nfi;



    public GameObject homeButton;
    public GameObject flapsGroup;
    public GameObject feedbackGroup;
    public GameObject distanceGroup;

    protected override void Awake()
    {
        base.Awake();

        // A CultureInfo created with new is writable, so its NumberFormat can take a space as
        // group separator and zero decimals: 12345 formats as "12 345".
        nfi = new CultureInfo("en-US", false).NumberFormat;
        nfi.NumberGroupSeparator = " ";
        nfi.NumberDecimalDigits = 0;

        // The home button starts hidden until a state calls ShowHomeButton.
        HideHomeButton();
    }

    void OnDestroy()
    {
    }

    internal void ShowHomeButton()
    {
        homeButton.SetActive(true);
    }

    internal void HideHomeButton()
    {
        homeButton.SetActive(false);
    }

    internal void SetFlapsCount(int iValue)
    {
        flapsLabel.text = iValue.ToString("N", nfi);
    }

    internal void SetDistance(int iValue)
    {
        distanceLabel.text = iValue.ToString("N", nfi) + " m";

        // Tweens play whenever the value is a multiple of 100, including 0, so the SetDistance(0)
        // in Reset plays them too.
        if (iValue % 100 == 0)
        {
            PlayDistanceTweens();
        }
    }

    internal void ShowScoreGroups()
    {
        flapsGroup.SetActive(true);
        distanceGroup.SetActive(true);
    }

    internal void	HideScoreGroups()
    {
        flapsGroup.SetActive(false);
        distanceGroup.SetActive(false);
    }

    internal void ShowFeedbackGroup()
    {
        feedbackGroup.SetActive(true);
    }

    internal void	HideFeedbackGroup()
    {
        feedbackGroup.SetActive(false);
    }

    internal void PlayDistanceTweens()
    {
        distanceScaleTweener.ResetToBeginning();
        distanceScaleTweener.PlayForward();
        distanceColorTweener.ResetToBeginning();
        distanceColorTweener.PlayForward();
    }

    /// <summary>
    /// Plays the panel's tweens of the given group (0: the default group).
    /// </summary>
    internal void SetAnimation(int iGroup)
    {
        // GetComponentsInChildren without arguments skips tweeners on inactive objects and
        // includes any on this GameObject itself.
        foreach (UITweener tweener in GetComponentsInChildren<UITweener>())
        {
            if (tweener.tweenGroup == iGroup)
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
    }

    /// <summary>
    /// Back to the look of a new run: shown, distance 0.
    /// </summary>
    internal override void Reset()
    {
        base.Reset();
        SetDistance(0);
    }

    /// <summary>
    /// Closes the store if it was opened over the game.
    /// </summary>
    internal void CloseStore()
    {
        ServiceLocator<GameContext>.Instance.panelManager.HidePanel("StorePanel");
    }
}
