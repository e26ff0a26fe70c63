/*
 * Shows one monetization popup at a time and reacts to the button the player presses in it.
 * ShowRandomPopup first zeroes the chances that no longer apply, then draws one number over the
 * summed weights and walks cumulative thresholds to pick a panel. The other Show methods open a
 * given panel directly. Every show stores the panel in CurrentPopup and sets IsPopupShown; the
 * friend popups also store the offered package name in m_packageList. OnPopupAction, which handles
 * the "CallToAction" event between Subscribe and Unsubscribe, reads those fields back to hide the
 * panel and fire purchases, so a show must come before the action.
 */
using UnityEngine;
using System;
using Core;

/// <summary>
/// Handle the call to action logic on start.
/// </summary>
class CallToAction : MonoBehaviour
{
    /// <summary>
    /// Percent chance of clicking the post on facebook popup
    /// </summary>
    public float PopupChanceFB;

    /// <summary>
    /// Percent chance of clicking the watch video popup for 2 flaps
    /// </summary>
    public float PopupChanceDoubleFlaps;

    /// <summary>
    /// Percent chance of clicking the video popup for double weight loss
    /// </summary>
    public float PopupChanceDoubleLooseWeight;

    /// <summary>
    /// Percent chance of the rate us popup.
    /// </summary>
    public float PopupChanceRate;

    /// <summary>
    /// Percent chance of the motion plus popup.
    /// </summary>
    public float PopupChanceMotionPlus;

    /// <summary>
    /// Flaps to win when clicking video winflaps event
    /// </summary>
    public int FlapsWinWithEvent = 2000;

    /// <summary>
    /// Flaps rewarded when clicking the rate us popup.
    /// </summary>
    public int RewardRate = 1000;

    /// <summary>
    /// Percent chance of winning flaps with event.
    /// </summary>
    public float PopupChanceWinFlaps;

    /// <summary>
    /// Chance to buy a friend popup
    /// </summary>
    public float PopupChanceBuyAFriend;

    /// <summary>
    /// Chance to get the video popup when the weight is high
    /// </summary>
    public float PopupChanceLooseWeight;

    /// <summary>
    /// the chance to get nothing not in percentage
    /// </summary>
    public float PopupChanceNone = 1;

    /// <summary>
    /// Weight ratio the current character must reach for LooseWeightPopup to stay in the draw.
    /// Below it, that popup's weight counts as zero for that call only.
    /// </summary>
    [Range(0.0f,1.0f)]
    public float WeightRatioForLooseWeight = 0.75f;

    /// <summary>
    /// Flat bonus in % when picking the instant loose weight
    /// </summary>
    public float WeightLooseBonus = 0.05f;

    /// <summary>
    /// did it happened.
    /// </summary>
    internal bool IsPopupShown = false;
    /// <summary>
    /// What happened.
    /// </summary>
    protected BKPanel CurrentPopup;

    /// <summary>
    /// Name of the friend package offered by the last friend popup. The show methods set it to
    /// "fish" or "turtle", and the "BuyAFriend" action reads it. It stays empty until a friend
    /// popup has been shown.
    /// </summary>
    private string m_packageList = string.Empty;

    /// <summary>
    /// Subscribe.
    /// </summary>
    internal void Subscribe()
    {
        // Registers OnPopupAction under the "CallToAction" key. Unsubscribe passes the same key
        // and handler, so the two calls work as a pair.
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("CallToAction", OnPopupAction);
    }

    /// <summary>
    /// Unsubscribe.
    /// </summary>
    internal void Unsubscribe()
    {
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("CallToAction", OnPopupAction);
    }

    /// <summary>
    /// Handle what to do according to the user input.
    /// </summary>
    /// <param name="param">the user input.</param>
    internal void OnPopupAction(BKEventParameter param)
    {
        // Dispatches on the button's string parameter. Every branch except "LogFB" hides
        // CurrentPopup by name, so it relies on a show method having set it. Only "Rate",
        // "BuyAFriend", "InstantFit" and unrecognised keys reset IsPopupShown; the other branches
        // leave it as it was.
        switch (param.stringParameter)
        {
            case "Rate":
                // it's actualy the rate us popup
                Application.OpenURL("market://details?id=com.example.fitflap");
                // The reward is granted once per profile: the MarketReviewed flag gates it, and
                // the profile is saved in either case, so the flag persists.
                PlayerProfile datas = ServiceLocator<GameContext>.Instance.Profiles.GetValue();
                if (datas.MarketReviewed == false)
                {
                    datas.MarketReviewed = true;
                    // RewardRate is passed both to the store's coin entry and to the flap stock.
                    // With the default of 1000, both receive 1000.
                    ServiceLocator<GameContext>.Instance.StoreDatasManager.CreateInt(Currencies.CurrencyKind.Coins.ToString(), RewardRate);
                    ServiceLocator<GameContext>.Instance.FitFlapGameDatasManager.AddFlapsInStock(RewardRate);
                }
                ServiceLocator<GameContext>.Instance.Profiles.Save();
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                this.IsPopupShown = false;
                FlurryController.LogDryEvent("Dry_CallToAction_Rate");
                break;
            case "LogFB":
                // no more fb response.
                break;
            case "WinFlaps":
                FlurryController.LogDryEvent("Dry_CallToAction_WinFlaps_Event_video");
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                break;
            case "DoubleFlaps":
                FlurryController.LogDryEvent("Dry_CallToAction_DoubleFlaps_Event_video");
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                break;
            case "DoubleLooseWeight":
                FlurryController.LogDryEvent("Dry_CallToAction_LooseWeight_Event_video");
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                break;
            case "MotionPlus":
                // Fires the real-money purchase for the "noads" package. The panel is hidden, but
                // IsPopupShown stays set.
                BKEventParameter unpackSound = new BKEventParameter();
                unpackSound.stringParameter = "noads";
                ServiceLocator<GameContext>.Instance.EventManager.FireEvent("BuyWithRealMoney", unpackSound);
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                FlurryController.LogDryEvent("Dry_CallToAction_MotionPlus");
                break;
            case "BuyAFriend":
                BKEventParameter param2 = new BKEventParameter();
                // Buys the friend offered by the last friend popup. If no friend popup has been
                // shown, the parameter is still the empty string.
                param2.stringParameter = m_packageList;
                ServiceLocator<GameContext>.Instance.EventManager.FireEvent("BuyWithRealMoney", param2);
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                this.IsPopupShown = false;
                FlurryController.LogDryEvent("Dry_CallToAction_BuyAFriend");
                break;
            case "LooseWeightVideo":
                FlurryController.LogDryEvent("Dry_CallToAction_LooseWeight_Event_video");
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                break;
            case "DancingRoomVideo":
                FlurryController.LogDryEvent("Dry_CallToAction_Dancing_Event_video");
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                break;
            case "InstantFit":
                BKEventParameter param3 = new BKEventParameter();
                param3.stringParameter = "instantfit";
                ServiceLocator<GameContext>.Instance.EventManager.FireEvent("BuyWithRealMoney", param3);
                FlurryController.LogDryEvent("Dry_CallToAction_InstantFit");
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                this.IsPopupShown = false;
                break;
            default:
                ServiceLocator<GameContext>.Instance.panelManager.HidePanel(CurrentPopup.name);
                this.IsPopupShown = false;
                // Any other key counts as a skip. The logged event name ends with the panel's
                // name, for example "Dry_CallToAction_Skip_" followed by CurrentPopup.name.
                FlurryController.LogDryEvent("Dry_CallToAction_Skip_" + CurrentPopup.name);
                break;
        }
    }
    /// <summary>
    /// What if we failed to log in, do something maybe once.
    /// </summary>
    private void OnFBLogginFailed()
    {
    }

    /// <summary>
    /// Picks one popup, weighted by the public chance fields. The exclusions below write zero into
    /// the fields themselves, so MotionPlus, FB, Rate and BuyAFriend stay excluded for later calls
    /// on this component; only the loose-weight chance is zeroed in a local copy.
    /// </summary>
    internal void ShowRandomPopup()
    {
        // Set at the start and reset in the final else when the draw lands in the "none" share.
        this.IsPopupShown = true;
        // if the user has the motionplus, remove it from the possible
        if (ServiceLocator<GameContext>.Instance.StoreDatasManager.IsPackageUnlocked(ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage("noads")))
        {
            // Owning the "noads" child package removes the MotionPlus offer.
            this.PopupChanceMotionPlus = 0f;
        }

        // let's remove the fallback popups.
        this.PopupChanceFB = 0f;
        // if the user Rated us, remove it from the possibilities.
        PlayerProfile datas = ServiceLocator<GameContext>.Instance.Profiles.GetValue();
        // A profile that has already reviewed never sees the rate popup again from this component.
        if (datas.MarketReviewed)
        {
            this.PopupChanceRate = 0f;
        }

        // if the user have all the froggies, remove the chance of buying a friend.
        if (ServiceLocator<GameContext>.Instance.StoreDatasManager.IsPackageUnlocked(ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage("fish")))
        {
            // The friend offer is dropped only when both the fish and turtle packages are
            // unlocked. With either one missing, it stays in the draw, and the branch below offers
            // the missing friend.
            if (ServiceLocator<GameContext>.Instance.StoreDatasManager.IsPackageUnlocked(ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage("turtle")))
            {
                this.PopupChanceBuyAFriend = 0f;
            }
        }

        // if the user has low weight, remove the instantlooseweight chance
        float popupChanceLooseWeight = this.PopupChanceLooseWeight;
        // Uses a local copy, so the field keeps its value and the popup can return on a later call
        // once the weight ratio is high enough again.
        if (ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter().WeightRatio < this.WeightRatioForLooseWeight)
        {
            popupChanceLooseWeight = 0f;
        }

        // the rest.
        float randomNumber = UnityEngine.Random.Range(0f, this.PopupChanceNone + this.PopupChanceFB + this.PopupChanceDoubleFlaps + this.PopupChanceDoubleLooseWeight + this.PopupChanceRate + this.PopupChanceMotionPlus + this.PopupChanceWinFlaps + this.PopupChanceBuyAFriend + popupChanceLooseWeight);
        // Cleared so the show log at the end runs only when a branch actually opened a panel.
        this.CurrentPopup = null;
        // we manipulate a huge range of floats to get the proportionnal chance thingie.
        if (randomNumber < this.PopupChanceFB)
        {
            // Each branch compares the draw with a running sum of weights in a fixed order. For
            // example, with None 1, DoubleFlaps 2, Rate 1 and the rest 0, the total is 4. A draw
            // of 1.5 is below 0+2 and opens DoubleFlapsPopup. A draw of 2.5 is below 0+2+0+1 and
            // opens RatePopup. A draw of 3.5 passes every threshold and shows nothing. An entry
            // with zero weight never wins, because its threshold equals the previous one.
            this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("FBPopup");
        }
        else if (randomNumber < this.PopupChanceFB + this.PopupChanceDoubleFlaps)
        {
            this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("DoubleFlapsPopup");
        }
        else if (randomNumber < this.PopupChanceFB + this.PopupChanceDoubleFlaps + this.PopupChanceDoubleLooseWeight)
        {
            this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("DoubleLooseWeightPopup");
        }
        else if (randomNumber < this.PopupChanceFB + this.PopupChanceDoubleFlaps + this.PopupChanceDoubleLooseWeight + this.PopupChanceRate)
        {
            // The panel is cast to LabelPopup to show the reward, which is "+ 1000" with the
            // default RewardRate.
            this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("RatePopup");
            ((LabelPopup)this.CurrentPopup).SetLabelValue("+ " + this.RewardRate);
        }
        else if (randomNumber < this.PopupChanceFB + this.PopupChanceDoubleFlaps + this.PopupChanceDoubleLooseWeight + this.PopupChanceRate + this.PopupChanceMotionPlus)
        {
            this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("MotionPlusPopup");
        }
        else if (randomNumber < this.PopupChanceFB + this.PopupChanceDoubleFlaps + this.PopupChanceDoubleLooseWeight + this.PopupChanceRate + this.PopupChanceMotionPlus + this.PopupChanceWinFlaps)
        {
            // The panel is cast to LabelPopup to show the flaps reward, which is "+ 2000" with the
            // default FlapsWinWithEvent.
            this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("WinFlapsPopup");
            ((LabelPopup)this.CurrentPopup).SetLabelValue("+ " + this.FlapsWinWithEvent);
        }
        else if (randomNumber < this.PopupChanceFB + this.PopupChanceDoubleFlaps + this.PopupChanceDoubleLooseWeight + this.PopupChanceRate + this.PopupChanceMotionPlus + this.PopupChanceWinFlaps + this.PopupChanceBuyAFriend)
        {
            // The friend to offer is chosen from asset unlocks, while the exclusion above checks
            // package unlocks. An unlocked turtle means fish is offered; otherwise an unlocked
            // fish means turtle is offered; if neither is unlocked, the choice is random.
            this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("BuyFriendPopup");
            // pick the friend you don't have.
            if (ServiceLocator<GameContext>.Instance.StoreDatasManager.IsAssetUnlocked("turtle"))
            {
                ((BuyFriendPopup)CurrentPopup).SetDescriptionLocalizationKey("BuyAFriendFish");
                m_packageList = "fish";
            }
            else if (ServiceLocator<GameContext>.Instance.StoreDatasManager.IsAssetUnlocked("fish"))
            {
                ((BuyFriendPopup)CurrentPopup).SetDescriptionLocalizationKey("BuyAFriendTurtle");
                m_packageList = "turtle";
            }
            else
            {
                // The integer overload excludes its upper bound, so the result is 0 or 1, giving
                // fish and turtle an even chance.
                int randomPackageIndex = UnityEngine.Random.Range(0, 2);
                if (randomPackageIndex == 0)
                {
                    ((BuyFriendPopup)CurrentPopup).SetDescriptionLocalizationKey("BuyAFriendFish");
                    m_packageList = "fish";
                }
                else
                {
                    ((BuyFriendPopup)CurrentPopup).SetDescriptionLocalizationKey("BuyAFriendTurtle");
                    m_packageList = "turtle";
                }
            }
            // The chosen package's first unlockable is read as CharacterData to fill in max boost,
            // minimum weight, base hitpoints and description. Both as casts yield null if the
            // package or its content is of another type.
            FitFlapPackage package = ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage(m_packageList) as FitFlapPackage;
            // let's add the datas.
            ((BuyFriendPopup)CurrentPopup).SetPackagePriceName(m_packageList);
            CharacterData data = package.UnlockableContent[0] as CharacterData;
            ((BuyFriendPopup)CurrentPopup).SetPopupCaracteristics(data.maxBoost + " m", data.minWeight + " kg", data.baseHitpoints.ToString(), data.Description);
        }
        else if (randomNumber < this.PopupChanceFB + this.PopupChanceDoubleFlaps + this.PopupChanceDoubleLooseWeight + this.PopupChanceRate + this.PopupChanceMotionPlus + this.PopupChanceWinFlaps + this.PopupChanceBuyAFriend + popupChanceLooseWeight)
        {
            this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("LooseWeightPopup");
            // The bonus fraction is scaled by 1000 and truncated. For example, 0.05 gives 50, and
            // 0.0555 gives 55, which is inserted into the localized text.
            int looseWeightVolume = (int)(this.WeightLooseBonus * 1000);
            ((MenuLoseWeight)this.CurrentPopup).SetAmountText(string.Format(Localization.Get("COMMON_INSTANT_LOOSE_WEIGHT_{0}"), looseWeightVolume.ToString()));
        }
        else
        {
            // The draw fell into the PopupChanceNone share. Nothing is shown and CurrentPopup
            // stays null.
            this.IsPopupShown = false;
        }

        // Only a shown panel is logged, using its name after "Dry_CallToAction_Show_".
        if (this.CurrentPopup != null)
        {
            FlurryController.LogDryEvent("Dry_CallToAction_Show_" + this.CurrentPopup.name);
        }
    }

    /// <summary>
    /// Opens the FB popup directly, without the chance draw and without any exclusions.
    /// </summary>
    internal void ShowFbPopup()
    {
        this.IsPopupShown = true;

        this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("FBPopup");
        FlurryController.LogDryEvent("Dry_CallToAction_Show_" + this.CurrentPopup.name);

    }

    /// <summary>
    /// Opens the MotionPlus popup directly. Unlike the random path, it does not check whether
    /// "noads" is already owned.
    /// </summary>
    internal void ShowMotionPlusPopup()
    {
        this.IsPopupShown = true;
        this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("MotionPlusPopup");
        FlurryController.LogDryEvent("Dry_CallToAction_Show_" + this.CurrentPopup.name);

    }

    /// <summary>
    /// Always offers the turtle and sets m_packageList to "turtle", so a later "BuyAFriend" action
    /// purchases that package. The panel details come from the package's first unlockable.
    /// </summary>
    internal void ShowTurtleFriendPopup()
    {
        this.IsPopupShown = true;
        this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("BuyFriendPopup");
        ((BuyFriendPopup)CurrentPopup).SetDescriptionLocalizationKey("BuyAFriendTurtle");
        m_packageList = "turtle";
        FitFlapPackage package = ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage(m_packageList) as FitFlapPackage;
        // let's add the datas.
        ((BuyFriendPopup)CurrentPopup).SetPackagePriceName(m_packageList);
        CharacterData data = package.UnlockableContent[0] as CharacterData;
        ((BuyFriendPopup)CurrentPopup).SetPopupCaracteristics(data.maxBoost + " m", data.minWeight + " kg", data.baseHitpoints.ToString(), data.Description);
        FlurryController.LogDryEvent("Dry_CallToAction_Show_" + this.CurrentPopup.name);
    }

    /// <summary>
    /// Mirror of ShowTurtleFriendPopup for the fish package: sets m_packageList to "fish" and fills
    /// the panel from that package's first unlockable.
    /// </summary>
    internal void ShowFishFriendPopup()
    {
        this.IsPopupShown = true;
        this.CurrentPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("BuyFriendPopup");
        ((BuyFriendPopup)CurrentPopup).SetDescriptionLocalizationKey("BuyAFriendFish");
        m_packageList = "fish";
        FitFlapPackage package = ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage(m_packageList) as FitFlapPackage;
        // let's add the datas.
        ((BuyFriendPopup)CurrentPopup).SetPackagePriceName(m_packageList);
        CharacterData data = package.UnlockableContent[0] as CharacterData;
        ((BuyFriendPopup)CurrentPopup).SetPopupCaracteristics(data.maxBoost + " m", data.minWeight + " kg", data.baseHitpoints.ToString(), data.Description);
        FlurryController.LogDryEvent("Dry_CallToAction_Show_" + this.CurrentPopup.name);
    }



}
