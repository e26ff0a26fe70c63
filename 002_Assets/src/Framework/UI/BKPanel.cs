using System.Collections.Generic;
using UnityEngine;
using Core;

/// <summary>
/// How a panel builds its show/hide transitions.
/// </summary>
enum TransitionType
{
    /// <summary>One default tween, played forward to show and backward to hide.</summary>
    SingleDefault,
    /// <summary>Own tweens; a default one in, a default one out where a direction has none.</summary>
    DualPreset,
}

/// <summary>
/// A named screen of the GUI. Showing and dismissing it run its transition tweens, set its GameObject active or
/// inactive and fire PanelShown / PanelHiden with the panel's name.
/// </summary>
class BKPanel : MonoBehaviour
{
    /// <summary>
    /// Seconds of the default transition tweens.
    /// </summary>
    private const float DEFAULT_TRANSITION_DURATION = 0.25f;

    [Tooltip("How the show/hide transitions are built.")]
    [SerializeField]
    protected TransitionType transitionType = TransitionType.SingleDefault;

    /// <summary>
    /// Tweens played forward to show the panel.
    /// </summary>
    [SerializeField]
    protected List<UITweener> showTweens = new List<UITweener>();

    /// <summary>
    /// Tweens played forward to hide the panel.
    /// </summary>
    [SerializeField]
    protected List<UITweener> hideTweens = new List<UITweener>();

    /// <summary>
    /// Tweens played forward to show the panel and backward to hide it.
    /// </summary>
    [SerializeField]
    protected List<UITweener> dualTweens = new List<UITweener>();

    protected EventDelegate mOnTransitionInComplete;
    protected EventDelegate mOnTransitionOutComplete;

    #region Mono section

    protected virtual void Awake()
    {
        mOnTransitionInComplete = new EventDelegate(OnTransitionInComplete);
        mOnTransitionOutComplete = new EventDelegate(OnTransitionOutComplete);

        if (transitionType == TransitionType.SingleDefault)
        {
            if (showTweens.Count == 0 && hideTweens.Count == 0 && dualTweens.Count == 0)
                SetUpDefaultTransitionTweens();
        }
        else if (transitionType == TransitionType.DualPreset)
        {
            if (dualTweens.Count == 0)
            {
                if (showTweens.Count == 0)
                    SetUpDefaultTransitionInTween();
                if (hideTweens.Count == 0)
                    SetUpDefaultTransitionOutTween();
            }
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Shows the panel: activates it and plays its show transition; PanelShown is fired at the end of it.
    /// </summary>
    internal virtual void ShowPanel()
    {
        gameObject.SetActive(true);
        PlayTransition(true);
    }

    /// <summary>
    /// Hides the panel: plays its hide transition (none when at once), then deactivates it and fires PanelHiden.
    /// </summary>
    internal void Dismiss(bool atOnce = false)
    {
        if (!gameObject.activeSelf)
            return;
        if (atOnce)
        {
            StopTransition();
            OnTransitionOutComplete();
        }
        else
            PlayTransition(false);
    }

    /// <summary>
    /// Puts the panel back to its shown look: the running transition stops, its show tweens at their end.
    /// </summary>
    internal virtual void Reset()
    {
        StopTransition();
        foreach (UITweener tween in dualTweens)
        {
            if (tween != null)
                tween.Sample(1f, true);
        }
        foreach (UITweener tween in showTweens)
        {
            if (tween != null)
                tween.Sample(1f, true);
        }
    }

    #endregion

    #region Transitions

    /// <summary>
    /// One default tween for both directions.
    /// </summary>
    protected void SetUpDefaultTransitionTweens()
    {
        dualTweens.Add(AddDefaultTween(0f, 1f));
    }

    /// <summary>
    /// A default tween to show the panel.
    /// </summary>
    protected void SetUpDefaultTransitionInTween()
    {
        showTweens.Add(AddDefaultTween(0f, 1f));
    }

    /// <summary>
    /// A default tween to hide the panel.
    /// </summary>
    protected void SetUpDefaultTransitionOutTween()
    {
        hideTweens.Add(AddDefaultTween(1f, 0f));
    }

    protected void OnTransitionInComplete()
    {
        BKEventParameter parameter = new BKEventParameter();
        parameter.stringParameter = gameObject.name;
        parameter.sender = this;
        ServiceLocator<GameContext>.Instance.EventManager.FireEvent(BKEventType.PanelShown, parameter);
    }

    protected void OnTransitionOutComplete()
    {
        gameObject.SetActive(false);
        BKEventParameter parameter = new BKEventParameter();
        parameter.stringParameter = gameObject.name;
        parameter.sender = this;
        ServiceLocator<GameContext>.Instance.EventManager.FireEvent(BKEventType.PanelHiden, parameter);
    }

    private UITweener AddDefaultTween(float from, float to)
    {
        TweenAlpha tween = gameObject.AddComponent<TweenAlpha>();
        tween.from = from;
        tween.to = to;
        tween.duration = DEFAULT_TRANSITION_DURATION;
        tween.style = UITweener.Style.Once;
        tween.enabled = false;
        return tween;
    }

    /// <summary>
    /// Plays the tweens of one direction; the transition completes when the longest one-shot tween ends
    /// (at once if there is none).
    /// </summary>
    private void PlayTransition(bool show)
    {
        if (mOnTransitionInComplete == null)
            mOnTransitionInComplete = new EventDelegate(OnTransitionInComplete);
        if (mOnTransitionOutComplete == null)
            mOnTransitionOutComplete = new EventDelegate(OnTransitionOutComplete);

        StopTransition();

        List<UITweener> ownTweens = show ? showTweens : hideTweens;
        UITweener last = null;
        foreach (UITweener tween in dualTweens)
            last = Longest(last, tween);
        foreach (UITweener tween in ownTweens)
            last = Longest(last, tween);

        if (last == null)
        {
            if (show)
                OnTransitionInComplete();
            else
                OnTransitionOutComplete();
            return;
        }

        last.onFinished.Add(show ? mOnTransitionInComplete : mOnTransitionOutComplete);
        foreach (UITweener tween in dualTweens)
        {
            if (tween != null)
                tween.Play(show);
        }
        foreach (UITweener tween in ownTweens)
        {
            if (tween != null)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
    }

    private static UITweener Longest(UITweener longest, UITweener tween)
    {
        if (tween == null || tween.style != UITweener.Style.Once)
            return longest;
        if (longest == null || tween.delay + tween.duration > longest.delay + longest.duration)
            return tween;
        return longest;
    }

    /// <summary>
    /// Forgets the completion of a running transition.
    /// </summary>
    private void StopTransition()
    {
        foreach (List<UITweener> tweens in new List<UITweener>[] { dualTweens, showTweens, hideTweens })
        {
            foreach (UITweener tween in tweens)
            {
                if (tween != null)
                {
                    tween.onFinished.Remove(mOnTransitionInComplete);
                    tween.onFinished.Remove(mOnTransitionOutComplete);
                }
            }
        }
    }

    #endregion
}
