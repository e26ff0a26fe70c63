using UnityEngine;
using Core;

/// <summary>
/// Fires eventKey through the EventManager with a BKEventParameter. With triggerOnlyOnce it fires
/// at most once per enabled period.
/// </summary>
abstract public class BKAEventButton : MonoBehaviour {

	/// <summary>
	/// Wether or not this button is waiting for the UIManager to be idle.
	/// </summary>
	[Tooltip("Wether or not this button is waiting for the UIManager to be idle.")]
	[HideInInspector]
    public bool isUIManagerRelated;

    /// <summary>
    /// The type of the event fired. If custom is selected, you can define your own event key. Only used by the custom inspector to generate the EventKey.
    /// </summary>
    [Tooltip("The type of the event fired. If custom is selected, you can define your own event key. Only used by the custom inspector to generate the EventKey.")]
    [HideInInspector]
    public BKEventType type = BKEventType.Next;

    /// <summary>
    /// The custom key of the event fired.
    /// </summary>
    [Tooltip("The custom key of the event fired.")]
    [HideInInspector]
    public string eventKey = string.Empty;

    /// <summary>
    /// The sound that will be played OnClick.
    /// </summary>
    [Tooltip("The sound that will be played OnClick.")]
    [HideInInspector]
    public string soundToPlay = string.Empty;

    /// <summary>
    /// The strArg to send in the EventParameter object.
    /// </summary>
    [Tooltip("The strArg to send in the EventParameter object.")]
    [HideInInspector]
    public string strArg = string.Empty;

    /// <summary>
    /// Wether or not this button can be triggered multiple times.
    /// </summary>
    [Tooltip("Wether or not this button can be triggered multiple times.")]
    [HideInInspector]
    public bool triggerOnlyOnce = true;

    /// <summary>
    /// Set by PerformClick and cleared on enable and on disable.
    /// </summary>
    protected bool _didTrigger;

    internal bool DidTrigger {
        get {
            return _didTrigger;
        }
        set {
            _didTrigger = value;
        }
    }

    virtual protected void OnEnable() {
        _didTrigger = false;
    }

    virtual protected void OnDisable() {
        _didTrigger = false;
    }

    virtual protected void OnClick() {
        // A disabled component ignores clicks, SimulateClick included.
        if (!enabled)
            return;

        if (triggerOnlyOnce && _didTrigger)
            return;

        // An empty key does nothing: no sound plays and the button is not marked as triggered.
        if (eventKey.Equals(string.Empty))
            return;

        // A button tied to the UI manager passes only while the panel manager's overlay is Idle.
        // Any other button always passes.
        if (ServiceLocator<GameContext>.Instance.panelManager.CurrentState == PopupManager.OverlayState.Idle || !isUIManagerRelated) {

            PerformClick();

        }
    }

    /// <summary>
    /// Clicks this button from code, as the player would.
    /// </summary>
    public void SimulateClick() {
        OnClick();
    }

    virtual protected void PerformClick() {
        // Marked before broadcasting, so a handler that clicks again hits the once-only check.
        _didTrigger = true;

        BKEventParameter args = new BKEventParameter();
        args.sender = this;
        args.type = type;
        args.stringParameter = strArg;
        args.isTriggeringByHotspot = false;

        // The sound starts before the event fires.
        if (soundToPlay != null) {
            if (soundToPlay.Length > 0) {
                ServiceLocator<GameContext>.Instance.SoundManager.StartSound(soundToPlay, 1f);
            }
        }

        BroadcastEvent(args);
    }

    virtual protected void BroadcastEvent(BKEventParameter args) {
        // Also checked here because subclasses can call BroadcastEvent directly.
        if (eventKey == null || eventKey.Length == 0) {
            return;
        }

        ServiceLocator<GameContext>.Instance.EventManager.FireEvent(eventKey, args);
    }
}

/// <summary>
/// A button that fires either on a touch click or when a rumble hotspot is held long enough,
/// depending on behaviour and input mode.
/// </summary>
public class BKButton : BKAEventButton {

	/// <summary>
	/// Click uses touch only. ClickAndRumble accepts both. RumbleOnly ignores any click that did
	/// not come from the hotspot.
	/// </summary>
	public enum EButtonBehaviour {
		Click,
		ClickAndRumble,
		RumbleOnly,
	}

	/// <summary>
	/// The behaviour of the button.
	/// </summary>
	[HideInInspector]
	public EButtonBehaviour behaviour;

	/// <summary>
	/// The gameobject that represent the tooltip and its background.
	/// </summary>
	[Tooltip("The gameobject that represent the tooltip and its background.")]
	[HideInInspector]
	public GameObject tooltipGroup;

	/// <summary>
	/// The label used to display the tooltip.
	/// </summary>
	[Tooltip("The label used to display the tooltip.")]
	[HideInInspector]
	public UILabel tooltipLabel;

	/// <summary>
	/// The color used by the sprites while the script is disabled.
	/// </summary>
	[Tooltip("The color used by the sprites while the script is disabled.")]
	[HideInInspector]
	public Color disabledColor = Color.black;

	/// <summary>
	/// The gameobject that will be activated if not in motion mode
	/// </summary>
	[Tooltip("The gameobject that will be activated if not in motion mode")]
	[HideInInspector]
	public GameObject touchGroup;

	/// <summary>
	/// The gameobject that will be activated if not in motion mode
	/// </summary>
	[Tooltip("The gameobject that will be activated if not in motion mode")]
	[HideInInspector]
	public UISprite touchBackgroundSprite;

	/// <summary>
	/// The tooltip to be displayed. If null, the tooltipGroup won't be activated.
	/// </summary>
	[Tooltip("The tooltip to be displayed. If null, the tooltipGroup won't be activated.")]
	[HideInInspector]
	public string touchTooltipTextKey;

	[HideInInspector]
	public GameObject motionGroup;

	/// <summary>
	/// The sprite to copy and use as a colored overlay.
	/// </summary>
	[Tooltip("The sprite to copy and use as a colored overlay.")]
	[HideInInspector]
	public UISprite motionBackgroundSprite;

	/// <summary>
	/// The sprite that will be filled when the button is triggered in Rumble mode. Can be null, in which case it will be instantiate using the background sprite.
	/// </summary>
	[Tooltip("The sprite that will be filled when the button is triggered in Rumble mode. Can be null, in which case it will be instantiate using the background sprite.")]
	[HideInInspector]
	public UISprite motionSpriteToFill;

	/// <summary>
	/// The color used to fill the gauge when using rumble input.
	/// </summary>
	[Tooltip("The color used to fill the gauge when using rumble input.")]
	[HideInInspector]
	public Color motionFillingColor = new Color(0.2f, 0.2f, 0.2f, 0.5f);

	[HideInInspector]
	public string motionTooltipTextKey;

	[HideInInspector]
	public bool motionIsAutoRepeating;
	[HideInInspector]
	public float motionAutoRepeatDelay = 0.5f;

	/// <summary>
	/// The hotspot to use if rumble input is activated. Can be null, in which case it will instantiate a nex HotSpot and configure it using the box collider.
	/// </summary>
	[Tooltip("The hotspot to use if rumble input is activated. Can be null, in which case it will instantiate a nex HotSpot and configure it using the box collider.")]
	[HideInInspector]
	public HotSpot hotspot;

	[HideInInspector]
	public HotSpot.ECameraUsed hotspotCamera = HotSpot.ECameraUsed.HUDCamera;

	/// <summary>
	/// Charge rises at 4 per second up to 5, so about 1.25 s of steady triggering fires the button.
	/// It falls at 3 per second.
	/// </summary>
	protected float _chargeTotal = 5f;
	protected float _chargeRate = 4f;
	protected float _dischargeRate = 3f;
	/// <summary>
	/// The activity threshold given to a hotspot this button creates.
	/// </summary>
	protected float _triggeringActivity = 0.0001f;

	/// <summary>
	/// While any of these hotspots is triggering, this button cannot charge.
	/// </summary>
	public HotSpot[] freezingHotSpots;
	
	[HideInInspector]
	public bool isUsingRumbleDetectionEvent;
	[HideInInspector]
	public BKEventType onRumbleDetectedEventType = BKEventType.Next;
	[HideInInspector]
	public string onRumbleDetectedEventKey = string.Empty;
	[HideInInspector]
	public string onRumbleDetectedSoundToPlay = string.Empty;
	[HideInInspector]
	public string onRumbleDetectedStrArg = string.Empty;
	[HideInInspector]
	public bool onRumbleEventSpam;

	[HideInInspector]
	public bool isIgnoringTimescale = true;

	private float _eventSpamTime;
	/// <summary>
	/// The detection event waits for 0.5 s of triggering. While discharging with spam on, the same
	/// 0.5 is compared against the charge.
	/// </summary>
	private const float _eventSpamTimeMax = .5f;
	private bool _rumbleEventSent;

	protected Color _baseColor;
	protected float _charge;
	protected Vector3 _baseScale;
	protected bool _isTriggeringByHotspot;
	protected float _autoRepeatTimeRemaining;

	/// <summary>
	/// Rumble visuals are used only when the behaviour allows rumble and input is in rumble mode at
	/// Awake. The base scale is taken before anything rescales the button.
	/// </summary>
	virtual protected void Awake() {
        _baseScale = transform.localScale;
	    if ((behaviour == EButtonBehaviour.ClickAndRumble || behaviour == EButtonBehaviour.RumbleOnly) && ServiceLocator<GameContext>.Instance.inputManager.isRumble) {
	        ApplyRumbleVisuals();
	    } else {
	        ApplyTouchVisuals();
	    }
        // A component that starts disabled gets no OnDisable call, so this sets its disabled look.
        // An enabled one is set up again by OnEnable.
        if (enabled) {
            SwitchToEnabledMode();
        } else {
            SwitchToDisabledMode();
        }
	}

	virtual internal void ApplyRumbleVisuals() {
	    if (touchGroup) {
	        touchGroup.SetActive(false);
	    }
        if (motionGroup) {
            motionGroup.SetActive(true);
        }

        if (motionBackgroundSprite) {
            // This color is restored by SwitchToEnabledMode.
            _baseColor = motionBackgroundSprite.color;
        }

        // A fill sprite is built only when none is given and there is a background to copy.
        if (!motionSpriteToFill && motionBackgroundSprite) {
            InstantiateSpriteToFill();
        }

        if (tooltipGroup) {
            // The tooltip shows only when there is both a label and a key. A null key hides the
            // group.
            if (tooltipLabel && motionTooltipTextKey != null) {
                tooltipLabel.text = Localization.Get(motionTooltipTextKey);
                tooltipGroup.SetActive(true);
                tooltipLabel.enabled = true;
            } else {
                tooltipGroup.SetActive(false);
                if (tooltipLabel) {
                    tooltipLabel.enabled = false;
                }
            }
        } else if (tooltipLabel) {
            tooltipLabel.enabled = false;
        }

        // Rumble visuals always end with a hotspot, and Update reads it without a check.
        if (!hotspot) {
            InstantiateHotspot();
        }
        
        if (touchBackgroundSprite) {
            touchBackgroundSprite.enabled = false;
        }

        if (motionBackgroundSprite) {
            motionBackgroundSprite.enabled = true;
        }

        if (motionSpriteToFill) {
            motionSpriteToFill.enabled = true;
        }
	}

    void InstantiateSpriteToFill() {
        // A child placed over the background at unit scale, on the same layer, so the same camera
        // draws it.
        GameObject _rumbleBackgroundContainerGO = new GameObject();

        _rumbleBackgroundContainerGO.transform.parent = transform;
        _rumbleBackgroundContainerGO.transform.position = motionBackgroundSprite.transform.position;
        _rumbleBackgroundContainerGO.transform.rotation = motionBackgroundSprite.transform.rotation;
        _rumbleBackgroundContainerGO.transform.localScale = Vector3.one;
        _rumbleBackgroundContainerGO.name = "SpriteToFillGO";
        _rumbleBackgroundContainerGO.layer = gameObject.layer;

        motionSpriteToFill = _rumbleBackgroundContainerGO.AddComponent<UISprite>();
        motionSpriteToFill.color = motionFillingColor;
        motionSpriteToFill.width = motionBackgroundSprite.width;
        motionSpriteToFill.height = motionBackgroundSprite.height;
        motionSpriteToFill.atlas = motionBackgroundSprite.atlas;
        motionSpriteToFill.spriteName = motionBackgroundSprite.spriteName;
        // An inverted radial fill that starts empty. Depth + 1 draws it over the background.
        // Update sets the fill from the charge.
        motionSpriteToFill.type = UIBasicSprite.Type.Filled;
        motionSpriteToFill.fillDirection = UIBasicSprite.FillDirection.Radial360;
        motionSpriteToFill.invert = true;
        motionSpriteToFill.fillAmount = 0f;
        motionSpriteToFill.depth = motionBackgroundSprite.depth + 1;
    }

	virtual internal void ApplyTouchVisuals() {
        if (touchGroup) {
            touchGroup.SetActive(true);
        }
        if (motionGroup) {
            motionGroup.SetActive(false);
        }

        if (touchBackgroundSprite) {
            _baseColor = touchBackgroundSprite.color;
        }

        if (tooltipGroup) {
            if (tooltipLabel && touchTooltipTextKey != null) {
                tooltipLabel.text = Localization.Get(touchTooltipTextKey);
                tooltipGroup.SetActive(true);
                tooltipLabel.enabled = true;
            } else {
                tooltipGroup.SetActive(false);
                if (tooltipLabel) {
                    tooltipLabel.enabled = false;
                }
            }
        } else if (tooltipLabel) {
            tooltipLabel.enabled = false;
        }
        
        if (touchBackgroundSprite) {
            touchBackgroundSprite.enabled = true;
        }

        if (motionBackgroundSprite) {
            motionBackgroundSprite.enabled = false;
        }

        if (motionSpriteToFill) {
            motionSpriteToFill.enabled = false;
        }
	}

    virtual protected void Update() {
        // Runs only for behaviours that allow rumble while input is in rumble mode.
        if (!(behaviour == EButtonBehaviour.ClickAndRumble || behaviour == EButtonBehaviour.RumbleOnly) || !ServiceLocator<GameContext>.Instance.inputManager.isRumble) {
            return;
        }
        
        // Early exit
        if (triggerOnlyOnce && _didTrigger)
            return;

        // Check if we can trigger (HotSpots freezing)
        bool canBeTriggered = true;
        foreach (HotSpot hs in freezingHotSpots) {
            if (hs != null && hs.HotSpotStatus == HotSpot.EHotSpotState.Triggering) {
                canBeTriggered = false;
                break;
            }
        }

		// Charging HotSpot
		if (hotspot.HotSpotStatus == HotSpot.EHotSpotState.Triggering && canBeTriggered) {
			// Send Triggering notification
            if (isUsingRumbleDetectionEvent) {
                // The spam timer uses the same clock as the charge.
                if (isIgnoringTimescale) {
                    _eventSpamTime += Time.unscaledDeltaTime;
                } else {
                    _eventSpamTime += Time.deltaTime;
                }
                
                // The time is summed over all triggering and reset only on enable or disable.
                // After one event, more fire every frame only with onRumbleEventSpam.
                if (_eventSpamTime > _eventSpamTimeMax) {
                    if (!_rumbleEventSent || onRumbleEventSpam) {
                        _rumbleEventSent = true;

                        BKEventParameter args = new BKEventParameter();
                        args.sender = this;
                        args.stringParameter = onRumbleDetectedStrArg;
                        args.type = onRumbleDetectedEventType;

                        if (onRumbleDetectedSoundToPlay.Length > 0) {
                            ServiceLocator<GameContext>.Instance.SoundManager.StartSound(onRumbleDetectedSoundToPlay, 1f);
                        }

                        ServiceLocator<GameContext>.Instance.EventManager.FireEvent(onRumbleDetectedEventKey, args);
                    }
                }
            }

            // Zoom effect
            transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(3.0f,3.0f,3.0f), 0.1f);

            // Charge counter
			if (_charge < _chargeTotal) {
                // For example, 0.5 s of triggering at rate 4 adds 2, which is 40% of the 5 total.
                if (isIgnoringTimescale) {
                    _charge += Time.unscaledDeltaTime * _chargeRate;
                } else {
                    _charge += Time.deltaTime * _chargeRate;
                }
			} else {
                // At full charge the hotspot turns Unavailable and the charge and scale reset.
                // Then the click fires flagged as from the hotspot, so RumbleOnly lets it through.
                ResetHotspot(false);

                if (motionIsAutoRepeating) {
                    // With auto-repeat, the hotspot becomes Available again after this delay.
                    _autoRepeatTimeRemaining = motionAutoRepeatDelay;
                }

                // Set before OnClick and cleared by it, so only this click counts as coming from
                // the hotspot.
                _isTriggeringByHotspot = true;
                OnClick();
            }
        } else if (hotspot.HotSpotStatus != HotSpot.EHotSpotState.Triggering || !canBeTriggered) {
            // Discharge counter
            if (_charge > 0f) {
                // The scale eases back toward one only once the charge is empty.
                if (isIgnoringTimescale) {
                    _charge -= Time.unscaledDeltaTime * _dischargeRate;
                } else {
                    _charge -= Time.deltaTime * _dischargeRate;
                }
            } else {
                transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, 0.1f);
            }

            // Send triggering event even if not triggering
            if (isUsingRumbleDetectionEvent && onRumbleEventSpam && _charge > _eventSpamTimeMax) {

                // With spam on, this fires every frame while leftover charge stays above 0.5, even
                // after triggering stops.
                BKEventParameter args = new BKEventParameter();
                args.sender = this;
                args.stringParameter = onRumbleDetectedStrArg;
                args.type = onRumbleDetectedEventType;

                if (onRumbleDetectedSoundToPlay.Length > 0) {
                    ServiceLocator<GameContext>.Instance.SoundManager.StartSound(onRumbleDetectedSoundToPlay, 1f);
                }

                ServiceLocator<GameContext>.Instance.EventManager.FireEvent(onRumbleDetectedEventKey, args);

            }

		}

	    if (_autoRepeatTimeRemaining > 0f) {
            // Counts scaled time, whatever isIgnoringTimescale says.
            _autoRepeatTimeRemaining -= Time.deltaTime;
            if (_autoRepeatTimeRemaining < 0f) {
                // Runs once, on the frame the delay drops below zero.
                hotspot.HotSpotStatus = HotSpot.EHotSpotState.Available;
            }
        }

		// Update the sprite to fill
		if (motionSpriteToFill) {
			// For example, a charge of 2.5 out of 5 fills half the sprite.
			motionSpriteToFill.fillAmount = _charge / _chargeTotal;
		}
	}

    /// <summary>
    /// Left click inherited from BKAEventButton and called by the handler.
    /// </summary>
    protected override void OnClick() {
		// RumbleOnly ignores touch clicks and SimulateClick. Only the hotspot path in Update gets
		// through.
		if (behaviour == EButtonBehaviour.RumbleOnly && !_isTriggeringByHotspot)
			return;

		base.OnClick();

		// Cleared after the click, so the next click counts as touch again.
		_isTriggeringByHotspot = false;
    }

    /// <summary>
    /// Instanciate a HotSpot compoenent and configure it.
    /// </summary>
    void InstantiateHotspot() {
        // The bounds come from the box collider, so this object needs a BoxCollider.
        hotspot = gameObject.AddComponent<HotSpot>();
        hotspot.HotSpotGenre = HotSpot.EHotSpotGenre.Rumbly;
        hotspot.HotSpotStatus = HotSpot.EHotSpotState.Available;
        hotspot.BoundsProcessingType = HotSpot.EBoundsProcessingType.UseBoxCollider;
        hotspot.CameraUsed = hotspotCamera;
        hotspot.triggerActivity = _triggeringActivity;

        hotspot.AddMeAsHotSpot();
    }

    /// <summary>
    /// Reset this charge hotspot to the Available state.
    /// </summary>
    virtual protected void ResetHotspot() {
        // Clears charge, scale, fill and the hotspot's activity, but leaves its status alone.
        _charge = 0f;
        transform.localScale = _baseScale;
		if (motionSpriteToFill) {
			motionSpriteToFill.fillAmount = 0f;
		}

        hotspot.currentActivity = 0f;
        hotspot.diffMag = 0f;
    }

	/// <summary>
	/// Resets the hotspot and set it as the param specifies.
	/// </summary>
	/// <param name="a_isAvailable">If set to <c>true</c> the hotspot will be reset and set to Available state. If <c>false</c> the charge won't be resetted but the hotspot will be deactivated.</param>
	virtual protected void ResetHotspot(bool a_isAvailable) {
		ResetHotspot();
		if (a_isAvailable) {
			hotspot.HotSpotStatus = HotSpot.EHotSpotState.Available;
		} else {
			hotspot.HotSpotStatus = HotSpot.EHotSpotState.Unavailable;
		}
	}

    /// <summary>
    /// Called when this button is enabled.
    /// </summary>
    override protected void OnEnable() {
        base.OnEnable();

        // SwitchToEnabledMode already makes the hotspot Available. This also clears its charge and
        // activity.
        SwitchToEnabledMode();

        if (hotspot) {
            ResetHotspot(true);
        }
    }

    /// <summary>
    /// Called when this button is disabled.
    /// </summary>
    override protected void OnDisable() {
        base.OnDisable();

        SwitchToDisabledMode();
    }

	/// <summary>
	/// Both modes clear the spam state and the triggered flag, so each enabled period starts
	/// afresh.
	/// </summary>
	virtual protected void SwitchToEnabledMode() {
        _eventSpamTime = 0;
        _rumbleEventSent = false;
        
        _didTrigger = false;

        // Reactivate the UIButtonScale script if it has one
        if (GetComponent<UIButtonScale>() != null) {
            GetComponent<UIButtonScale>().enabled = true;
        }
        transform.localScale = _baseScale;

        UITweener[] _animatedSprites = GetComponentsInChildren<UITweener>();
        foreach (UITweener tween in _animatedSprites) {
            // Only looping and ping-pong tweens are toggled. One-shot tweens are left alone.
            if (tween.style == UITweener.Style.Loop || tween.style == UITweener.Style.PingPong) {
                tween.enabled = true;
            }
        }

        // Click tints the touch sprite. The other behaviours tint the motion sprite whatever the
        // input mode.
        if (behaviour == EButtonBehaviour.Click) {
            if (touchBackgroundSprite) {
                touchBackgroundSprite.color = _baseColor;
            }
        } else {
            if (motionBackgroundSprite) {
                motionBackgroundSprite.color = _baseColor;
            }

            if (hotspot) {
                hotspot.HotSpotStatus = HotSpot.EHotSpotState.Available;
                hotspot.enabled = true;
            }
        }
	}

	virtual protected void SwitchToDisabledMode() {
        _eventSpamTime = 0;
        _rumbleEventSent = false;
        
        _didTrigger = false;

        // Disable the UIButtonScale script if it has one
        if (GetComponent<UIButtonScale>() != null) {
            GetComponent<UIButtonScale>().enabled = false;
        }
        transform.localScale = _baseScale;

        UITweener[] _animatedSprites = GetComponentsInChildren<UITweener>();
        foreach (UITweener tween in _animatedSprites) {
            if (tween.style == UITweener.Style.Loop || tween.style == UITweener.Style.PingPong) {
                tween.enabled = false;
            }
        }

        if (behaviour == EButtonBehaviour.Click) {
            if (touchBackgroundSprite) {
                touchBackgroundSprite.color = disabledColor;
            }
        } else {
            if (motionBackgroundSprite) {
                motionBackgroundSprite.color = disabledColor;
            }
            if (hotspot) {
                hotspot.HotSpotStatus = HotSpot.EHotSpotState.Unavailable;
                hotspot.enabled = false;
            }
        }
	}

    override protected void BroadcastEvent(BKEventParameter args) {
        // Tells listeners whether the click came from a hotspot charge.
        args.isTriggeringByHotspot = _isTriggeringByHotspot;

        base.BroadcastEvent(args);
    }
}
