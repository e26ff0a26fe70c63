using UnityEngine;
using System.Globalization;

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

        nfi = new CultureInfo("en-US", false).NumberFormat;
        nfi.NumberGroupSeparator = " ";
        nfi.NumberDecimalDigits = 0;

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
}
