/*
 * Two-state switch built on the event button: a selected flag drives the select or deselect tween
 * lists and flips sets of behaviours and game objects between enabled and disabled. IsSelected and
 * the Apply methods change both the flag and those scene objects. SetSelected changes the flag and
 * only samples the tweens. Start applies defaultState unless a state was set earlier, then samples
 * the tweens of the current state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Implementation of a BKAEventButton for a two states switch.
/// </summary>
internal class ATwoStateWidget : BKAEventButton {

    internal bool IsStarted {
        get {
            return m_isStarted;
        }
    }

    internal bool IsSelected {
        get {
            return m_isSwitchedOn;
        }
        set {
            // Marks the state as chosen so Start will not overwrite it with defaultState.
            m_hasDefaultStateBeenSet = true;
            if (value) {
                // Passing false plays the transition tweens instead of sampling them.
                ApplySelected(false);
            } else {
                ApplyDeselected(false);
            }
        }
    }

    public bool defaultState;

    public List<TweenerAction> selectTweens = new List<TweenerAction>();
    public List<TweenerAction> deselectTweens = new List<TweenerAction>();

    public List<MonoBehaviour> behavioursToSwitchOn;
    public List<MonoBehaviour> behavioursToSwitchOff;

    public List<GameObject> gameObjectsToActivate;
    public List<GameObject> gameObjectsToDisable;

    bool m_hasDefaultStateBeenSet;
    bool m_isStarted;
    bool m_isSwitchedOn;

    internal void SetSelected(bool selected) {
        // Leaves the behaviour and game object lists untouched; only the flag and the sampled
        // tweens change.
        m_hasDefaultStateBeenSet = true;
        m_isSwitchedOn = selected;
        if (selected) {
            SampleSelectTransition();
        } else {
            SampleDeselectTransition();
        }
    }

    internal virtual void Start() {
        // When no state was set before Start, defaultState goes through IsSelected, so the lists
        // are applied and the tweens started.
        if (!m_hasDefaultStateBeenSet) {
            IsSelected = defaultState;
        }
        m_isStarted = true;

        // Samples the current state's tweens whether the state came from defaultState or from an
        // earlier call.
        if (IsSelected) {
            SampleSelectTransition();
        } else {
            SampleDeselectTransition();
        }
    }

    /// <summary>
    /// Marks the widget as deselected and stops the select tweens.
    /// </summary>
    virtual internal void StopSelectTweens() {
        // Only the flag is cleared; the lists keep their selected settings and no deselect tweens
        // run.
        m_isSwitchedOn = false;
        foreach (TweenerAction item in selectTweens) {
            item.StopTween();
        }
    }

    /// <summary>
    /// Common behaviour while switching to two states.
    /// </summary>
    /// <param name="isInstant">If set to <c>true</c> is instant.</param>
    virtual internal void ApplySelected(bool isInstant = false) {
        m_isSwitchedOn = true;

        // The lists are switched before the transition starts.
        foreach (MonoBehaviour item in behavioursToSwitchOn) {
            item.enabled = true;
        }

        foreach (MonoBehaviour item in behavioursToSwitchOff) {
            item.enabled = false;
        }

        foreach (GameObject item in gameObjectsToActivate) {
            item.SetActive(true);
        }

        foreach (GameObject item in gameObjectsToDisable) {
            item.SetActive(false);
        }

        if (isInstant) {
            SampleSelectTransition();
        } else {
            PlaySelectTransition();
        }
    }

    virtual internal void ApplyDeselected(bool isInstant) {
        m_isSwitchedOn = false;

        // Unlike ApplySelected, the transition starts before the lists are switched back.
        if (isInstant) {
            SampleDeselectTransition();
        } else {
            PlayDeselectTransition();
        }

        foreach (MonoBehaviour item in behavioursToSwitchOn) {
            item.enabled = false;
        }

        foreach (MonoBehaviour item in behavioursToSwitchOff) {
            item.enabled = true;
        }

        foreach (GameObject item in gameObjectsToActivate) {
            item.SetActive(false);
        }

        foreach (GameObject item in gameObjectsToDisable) {
            item.SetActive(true);
        }
    }

    virtual protected void SampleSelectTransition() {
        foreach (TweenerAction item in selectTweens) {
            item.SampleTween();
        }
    }

    virtual protected void SampleDeselectTransition() {
        foreach (TweenerAction item in deselectTweens) {
            item.SampleTween();
        }
    }

    virtual protected void PlaySelectTransition() {
        foreach (TweenerAction item in selectTweens) {
            item.StartTween();
        }
    }

    virtual protected void PlayDeselectTransition() {
        foreach (TweenerAction item in deselectTweens) {
            item.StartTween();
        }
    }
}
