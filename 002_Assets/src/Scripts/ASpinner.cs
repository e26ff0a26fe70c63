/*
 * Integer spinner base: two buttons step a protected value between bounds set by the subclass. At
 * the ends the value either clamps, or wraps around when isRepeating is set. Each click updates
 * the value and enables or disables the buttons so that an end button goes inactive at its bound.
 * It then fires eventKey through the shared event manager, with "+" or "-" as the string
 * parameter. Clicks never change the label; SetLabel writes displayLabel separately.
 */
using UnityEngine;
using Core;

abstract internal class ASpinner : MonoBehaviour {
    internal int Value {
        get {
            return CurrentValue;
        }
        set {
            // Setting Value only refreshes the buttons; unlike a click, it fires no event.
            CurrentValue = value;
            moreButton.enabled = CurrentValue != MaxValue || isRepeating;
            lessButton.enabled = CurrentValue != MinValue || isRepeating;
        }
    }

    public SimpleButton moreButton;
    public SimpleButton lessButton;
    public UILabel displayLabel;
	public string eventKey = "SpinnerUpdate";
    public bool isRepeating;

    protected int CurrentValue;

    protected abstract int MinValue { get; }
    protected abstract int MaxValue { get; }

	protected virtual void Awake() {
		if (moreButton != null) {
			// Handlers are attached here and removed in OnDestroy, so each subscription is paired.
			moreButton.onClick += OnMoreClicked;
		}
		
		if (lessButton != null) {
			lessButton.onClick += OnLessClicked;
		}
	}
	
	protected virtual void OnDestroy() {
		if (moreButton != null) {
			moreButton.onClick -= OnMoreClicked;
		}
		
		if (lessButton != null) {
			lessButton.onClick -= OnLessClicked;
		}
	}
    
    virtual internal void OnMoreClicked() {
        CurrentValue += StepUp;

        if (isRepeating) {
            // Wraps past the top: with MinValue 0 and MaxValue 9, 9 plus 1 gives 10, and 10 % 10
            // gives 0.
            CurrentValue %= MaxValue + 1;
        }

        CurrentValue = Mathf.Clamp(CurrentValue, MinValue, MaxValue);

        moreButton.enabled = CurrentValue != MaxValue || isRepeating;
        lessButton.enabled = CurrentValue != MinValue || isRepeating;

        BKEventParameter args = new BKEventParameter();
        args.sender = this;
        args.type = BKEventType.Custom;
        args.stringParameter = "+";
        ServiceLocator<GameContext>.Instance.EventManager.FireEvent(eventKey, args);
    }

    virtual internal void OnLessClicked() {
        CurrentValue -= StepDown;

        if (isRepeating) {
            if (CurrentValue < MinValue) {
                // Wraps past the bottom to the top: with MinValue 1 and MaxValue 5, 1 minus 1
                // gives 0, and 5 + 0 - 1 + 1 gives 5.
                CurrentValue = MaxValue + CurrentValue - MinValue + 1;
            }
        }

        CurrentValue = Mathf.Clamp(CurrentValue, MinValue, MaxValue);

        moreButton.enabled = CurrentValue != MaxValue || isRepeating;
        lessButton.enabled = CurrentValue != MinValue || isRepeating;

        if (CurrentValue == MaxValue && !isRepeating) {
            moreButton.enabled = false;
        }

        BKEventParameter args = new BKEventParameter();
        args.sender = this;
        args.type = BKEventType.Custom;
        args.stringParameter = "-";
        ServiceLocator<GameContext>.Instance.EventManager.FireEvent(eventKey, args);
    }

    protected virtual int StepUp {
        get { return 1; }
    }

    protected virtual int StepDown {
        get { return 1; }
    }

    internal void SetLabel(string a_strValue) {
        if (displayLabel != null) {
            displayLabel.text = a_strValue;
        }
    }
}
