/*
 * Drives the avatar selection menu. On entry it looks up its panels, puts the carousel and
 * _currentCharacter on the profile's saved avatar, applies any pending nextAction left by another
 * menu state, and runs UpdateBubble to grant first-launch coins or apply weight gained while away.
 * Carousel arrow events and the NewSelectionIndex event keep _currentCharacter, profile.AvatarName
 * and the panel in step through UpdateAvatarInfos. One coroutine, tracked in _bubbleCoroutine,
 * waits until the selection has stayed still for one second and then shows a random speech bubble.
 * Mode popups pick the Motion, Touch or Sweat game mode by setting ExitState.GameModeName before
 * calling GoToState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;


/// <summary>
/// La Menu avatar selection state
/// </summary>
class MenuAvatarSelectionState : AFitFlapMenuState
{
    /// <summary>
    /// Le Menu selection panel
    /// </summary>
    MenuSelectionPanel _menuSelectionPanel;

    /// <summary>
    /// Le Menu avatar selection panel
    /// </summary>
    MenuAvatarSelectionPanel _menuAvatarSelectionPanel;

    /// <summary>
    /// Le Menu tuto panel
    /// </summary>
    MenuTutoPanel _menuTutoPanel;

    /// <summary>
    /// Les character data
    /// </summary>
    CharacterData _characterData;

    /// <summary>
    /// Le FitFlap package
    /// </summary>
    FitFlapPackage _FitFlapPackage;

    /// <summary>
    /// Le player profile
    /// </summary>
    PlayerProfile _playerProfile;

    /// <summary>
    /// Le fit flap menu game mode
    /// </summary>
    FitFlapMenuGameMode _fitFlapMenuGameMode;

    /// <summary>
    /// La bubble coroutine
    /// </summary>
    UnityEngine.Coroutine _bubbleCoroutine;

    /// <summary>
    /// Si on on changé la selection
    /// </summary>
    bool _hasChangedSelection;

    /// <summary>
    /// UpdateBubble grants this many coins once, on the first launch, and only when the value is
    /// greater than zero.
    /// </summary>
    [UnityEngine.TooltipAttribute("Nombre de flaps que l'on a au premier lancement du jeu")]
    public int FirstCoinsAmmount = 123;

    /// <summary>
    /// Number of MENU_BUBBLE_NORMAL_ variants. The bubble picks an index from 0 to nbMsgNormal - 1,
    /// so the default of 1 always yields MENU_BUBBLE_NORMAL_0.
    /// </summary>
    public int nbMsgNormal = 1;

    /// <summary>
    /// Same rule for the MENU_BUBBLE_FAT_ variants, which are only drawn when the character's
    /// WeightRatio is at least 0.5.
    /// </summary>
    public int nbMsgFat = 1;

    public int nbMsgAlone = 1;

    public int nbMsgUnlockMe = 1;

    public int nbMsgFacebookConnection = 1;

    public int nbMsgMotionPlus = 1;

    /// <summary>
    /// Passed to the selection panel's SetFreeFlapAmount on every EnterState.
    /// </summary>
    public int FreeFlapsAmount = 250;

    /// <summary>
    /// La current character
    /// </summary>
    string _currentCharacter = "pig";

    #region Overrides
    /// <summary>
    /// MenuWallOfferState calls GoToState(3002) for the Play, Sweat, Danse and MoreGame actions,
    /// which is the same number this state reports.
    /// </summary>
    internal override int panelIndex
    {
        get { return 3002; }
    }

    internal override void EnterState()
    {
        base.EnterState();

        // Cast once here. EnterState and UpdateBubble read nextAction, hoursNeedToGainWeight,
        // weightGain and fitBonus from it.
        _fitFlapMenuGameMode = _gameMode as FitFlapMenuGameMode;

        _menuSelectionPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuASelectionPanel") as MenuSelectionPanel;
        commonPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuCommonPanel") as MenuCommonPanel;
        _menuAvatarSelectionPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuAvatarSelectionPanel") as MenuAvatarSelectionPanel;
        _menuTutoPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuTutorialPanel") as MenuTutoPanel;
        // Places the carousel on the profile's saved avatar among all player identifiers before
        // any selection event arrives.
        _menuAvatarSelectionPanel.carousel.SetSelectedCharacter(ServiceLocator<GameContext>.Instance.PlayerCharacter.GetPlayersIdentifiers(), profile.AvatarName);

        _playerProfile = ServiceLocator<GameContext>.Instance.Profiles.GetValue();

        // This must be set before UpdateAvatarInfos, which writes _currentCharacter back into
        // profile.AvatarName. Otherwise the initial "pig", or the value left from a previous
        // visit, would overwrite the saved avatar.
        _currentCharacter = profile.AvatarName;

        _menuSelectionPanel.SetFreeFlapAmount(FreeFlapsAmount);

        commonPanel.ShowPanel();

        // With a single character there is nothing to cycle through, so both arrows are hidden.
        if (ServiceLocator<GameContext>.Instance.PlayerCharacter.GetPlayersIdentifiers().Count > 1)
        {
            _menuSelectionPanel.ShowRightArrow();
            _menuSelectionPanel.ShowLeftArrow();
        }
        else
        {
            _menuSelectionPanel.HideRightArrow();
            _menuSelectionPanel.HideLeftArrow();
        }

        UpdateAvatarInfos();

        CharacterData data = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetData(profile.AvatarName);

        // Unlocks SlimPig on entry when the Pig character sits at its minimum weight. The check is
        // an exact float equality.
        if (data.gameSpriteName == "Pig")
        {
            if (data.CurrentWeight == data.minWeight)
            {
                ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.SlimPig);
            }
        }

        int achievementCount = 0;

        // Counts only claimable achievements, so the common panel badge shows how many rewards are
        // waiting to be claimed.
        foreach (BasicAchievement ba in ServiceLocator<GameContext>.Instance.AchievementManager.GetAchievements().Values)
        {
            if (ba.IsClaimable())
            {
                achievementCount++;
            }
        }

        commonPanel.UpdateAchievementCount(achievementCount);

        // Other states, such as the wall offer's action buttons, set nextAction before coming
        // here. MoreGame is handled even for a locked character. Play, Sweat and Danse run only
        // when the saved avatar is unlocked. In both cases nextAction is reset to None so the
        // action runs once.
        if (_fitFlapMenuGameMode.nextAction == MenuItem.MoreGame)
        {
            OnMoreGame(null);
            commonPanel.moreGamesWidget.SimulateClick();
            _fitFlapMenuGameMode.nextAction = MenuItem.None;
        }
        else if (!ServiceLocator<GameContext>.Instance.PlayerCharacter.GetData(profile.AvatarName).IsLocked)
        {
            switch (_fitFlapMenuGameMode.nextAction)
            {
                case MenuItem.Play:
                    ServiceLocator<GameContext>.Instance.EventManager.FireEvent(BKEventType.Next, new BKEventParameter());
                    break;
                case MenuItem.Sweat:
                    GoSweat(null);
                    break;
                // Danse takes the same route as Sweat.
                case MenuItem.Danse:
                    GoSweat(null);
                    break;
                default:
                    break;
            }

            _fitFlapMenuGameMode.nextAction = MenuItem.None;
        }
        else if (_fitFlapMenuGameMode.nextAction != MenuItem.None)
        {
            BuyCharacterPopUp.Show();
        }

        // MenuWallOfferState.EnterState clears IsFirstLaunch, so once that state has been entered
        // this wall request stops.
        if (_playerProfile.IsFirstLaunch)
        {
            WallOfferRequested = true;
        }

        UpdateBubble();

        // Clears any change flag left from a previous visit, so the one-second stabilisation timer
        // counts from entry.
        _hasChangedSelection = false;

        // The null check keeps a single coroutine alive. The coroutine nulls the field itself when
        // it finishes, and ExitState stops it and nulls it.
        if (_bubbleCoroutine == null)
        {
            _bubbleCoroutine = ServiceLocator<GameContext>.Instance.GetGameObjectManager().StartCoroutine(WaitSelectionStabilisation());
        }
    }

    internal override int UpdateState()
    {
        return base.UpdateState();
    }

    internal override void ExitState()
    {
        base.ExitState();

        // Saving on exit keeps the AvatarName written by UpdateAvatarInfos and any weight changes
        // made by UpdateBubble.
        ServiceLocator<GameContext>.Instance.Profiles.Save();

        // Stopping the coroutine here keeps a bubble from appearing after the screen is left.
        // Nulling the field lets the next entry start a fresh one.
        if (_bubbleCoroutine != null)
        {
            ServiceLocator<GameContext>.Instance.GetGameObjectManager().StopCoroutine(_bubbleCoroutine);
            _bubbleCoroutine = null;
        }
        // Clears the bubble with the same SetText(false, empty) call that the carousel handlers
        // use.
        _menuSelectionPanel.SetText(false, string.Empty);
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();

        // The subscriptions here and the unsubscriptions in UnregisterForEvents list the same
        // fifteen handlers in the same order. Any handler added to one list needs its match in the
        // other.
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.CarouselNext, OnNextCharacterClicked);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.CarouselPrevious, OnPreviousCharacterClicked);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("NewSelectionIndex", OnSelectionChanged);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ModeSelect", OnSelectModeRequestFromPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.Continue, OnSweatContinue);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("PayToPlay", OnPayToPlayRequestFromSweatPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("StoreRedirection", OnStoreRedirection);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("NextStep", OnNextProgressionFromTutoPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("PreviousStep", OnPreviousProgressionFromTutoPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("SweatRoom", OnGoSweatFromPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("GIVEMEFLAP", OnCheatFlap);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("LooseWeightVideo", OnLooseWeightVideoViewRequestReceived);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("InstantFit", OnInstantFitAdViewRequestReceived);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("FreeFlaps", OnFreeFlapsAdViewRequestReceived);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("WeightUpdated", OnWeightUpdated);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.CarouselNext, OnNextCharacterClicked);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.CarouselPrevious, OnPreviousCharacterClicked);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("NewSelectionIndex", OnSelectionChanged);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ModeSelect", OnSelectModeRequestFromPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.Continue, OnSweatContinue);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("PayToPlay", OnPayToPlayRequestFromSweatPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("StoreRedirection", OnStoreRedirection);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("NextStep", OnNextProgressionFromTutoPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("PreviousStep", OnPreviousProgressionFromTutoPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("SweatRoom", OnGoSweatFromPopup);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("GIVEMEFLAP", OnCheatFlap);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("LooseWeightVideo", OnLooseWeightVideoViewRequestReceived);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("InstantFit", OnInstantFitAdViewRequestReceived);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("FreeFlaps", OnFreeFlapsAdViewRequestReceived);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("WeightUpdated", OnWeightUpdated);
    }

    /// <summary>
    /// UpdateBubble fires WeightUpdated after a weight gain, so the gauge and labels here pick up
    /// the new weight.
    /// </summary>
    internal void OnWeightUpdated(BKEventParameter a_parameter)
    {
        UpdateAvatarInfos();
    }

    internal void OnFreeFlapsAdViewRequestReceived(BKEventParameter a_parameter)
    {
        // Nothing is granted in this handler. It only logs the request, or shows the no-network
        // popup when there is no connection.
        if (ServiceLocator<GameContext>.Instance.Connectivity.HasNetwork)
        {
            FlurryController.LogDryEvent("Menu_FreeFlaps_video");
        }
        else
        {
            NoNetworkPopup.ShowPopup();
        }
    }

    internal void OnInstantFitAdViewRequestReceived(BKEventParameter a_parameter)
    {
        // Hides MenuWeightGainPopup through a HidePanel event that carries its name, then opens
        // the content purchase popup for the "instantfit" content.
        BKEventParameter bkEventParameter = new BKEventParameter();
        bkEventParameter.stringParameter = "MenuWeightGainPopup";

        ServiceLocator<GameContext>.Instance.EventManager.FireEvent(BKEventType.HidePanel, bkEventParameter);

        BKPanel menuContentPurchasePopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("MenuContentPurchasePopup");
        MenuContentPurchasePopup menuContentPurchase = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuContentPurchasePopup") as MenuContentPurchasePopup;

        menuContentPurchase.PurchaseContent("instantfit");
    }

    internal void OnLooseWeightVideoViewRequestReceived(BKEventParameter a_parameter)
    {
        BKEventParameter bkEventParameter = new BKEventParameter();
        bkEventParameter.stringParameter = "MenuWeightGainPopup";

        ServiceLocator<GameContext>.Instance.EventManager.FireEvent(BKEventType.HidePanel, bkEventParameter);

        FlurryController.LogDryEvent("WelcomeBack_paying_video");
    }

    internal void OnCheatFlap(BKEventParameter a_parameter)
    {
        int flapCheat = 0;

        // If stringParameter does not parse, TryParse leaves flapCheat at 0 and zero coins are
        // added. A parsed value, negative ones included, is added as is.
        int.TryParse(a_parameter.stringParameter, out flapCheat);
        ServiceLocator<GameContext>.Instance.StoreDatasManager.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), flapCheat);
    }

    internal void OnSweatContinue(BKEventParameter a_parameter)
    {
        // Switches straight to SweatGameMode, without the unlock check that GoSweat performs.
        _gameMode.ExitState.GameModeName = "SweatGameMode";
        GoToState(_gameMode.ExitState.StateId);
    }

    internal void OnGoSweatFromPopup(BKEventParameter a_parameter)
    {
        // Closes the weight gain popup first, so the sweat flow does not open over it.
        ServiceLocator<GameContext>.Instance.panelManager.HidePanel("MenuWeightGainPopup");
        GoSweat(null);
    }

    internal void GoSweat(BKEventParameter a_parameter)
    {
        ServiceLocator<GameContext>.Instance.panelManager.HidePanel("MenuModeSelectionPopup");

        // Stores the carousel choice before leaving, so the sweat mode starts with it.
        profile.AvatarName = _currentCharacter;

        // When sweat is not unlocked, the state stays here and the pay-to-replay popup shows the
        // localized sweat room description. That popup's PayToPlay event comes back to
        // OnPayToPlayRequestFromSweatPopup.
        if (profile.IsSweatUnlockedForPlayer())
        {
            _gameMode.ExitState.GameModeName = "SweatGameMode";
            GoToState(_gameMode.ExitState.StateId);
        }
        else
        {
            ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("SweatPayToReplayPopup");
            SweatPayToReplayPopup sweatPayToReplayPopup = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("SweatPayToReplayPopup") as SweatPayToReplayPopup;
            sweatPayToReplayPopup.SetMessage(Localization.Get("COMMON_SWEATROOM_DESC"));
        }
    }

    internal void OnPreviousCharacterClicked(BKEventParameter a_parameter)
    {
        // Clicks are dropped unless the carousel is in its Free state, so they are never queued.
        if (_menuAvatarSelectionPanel.carousel.CurrentState == Carousel3D.EState.Free)
        {
            // _currentCharacter is not changed here. It is updated from the NewSelectionIndex
            // event in OnSelectionChanged.
            _menuAvatarSelectionPanel.carousel.SelectPrevious();
            _menuSelectionPanel.PlayFlapAnim();
            _menuSelectionPanel.HideInfosWidget();
            // Setting the flag makes a running WaitSelectionStabilisation restart its one-second
            // timer. If no coroutine is running, one is started just below.
            _hasChangedSelection = true;

            if (_bubbleCoroutine == null)
            {
                _bubbleCoroutine = ServiceLocator<GameContext>.Instance.GetGameObjectManager().StartCoroutine(WaitSelectionStabilisation());
            }

            _menuSelectionPanel.SetText(false, string.Empty);
        }
    }

    /// <summary>
    /// Mirrors OnPreviousCharacterClicked, using SelectNext instead.
    /// </summary>
    internal void OnNextCharacterClicked(BKEventParameter a_parameter)
    {
        if (_menuAvatarSelectionPanel.carousel.CurrentState == Carousel3D.EState.Free)
        {
            _menuAvatarSelectionPanel.carousel.SelectNext();
            _menuSelectionPanel.PlayFlapAnim();
            _menuSelectionPanel.HideInfosWidget();
            _hasChangedSelection = true;

            if (_bubbleCoroutine == null)
            {
                _bubbleCoroutine = ServiceLocator<GameContext>.Instance.GetGameObjectManager().StartCoroutine(WaitSelectionStabilisation());
            }

            _menuSelectionPanel.SetText(false, string.Empty);
        }
    }

    internal void OnSelectionChanged(BKEventParameter a_parameter)
    {
        // stringParameter carries the character key. It is used both as _currentCharacter and as
        // the key for PlayerCharacter.GetData.
        _currentCharacter = a_parameter.stringParameter;
        UpdateAvatarInfos();
    }

    /// <summary>
    /// Writes the selection into profile.AvatarName at once, so the profile saved on exit holds the
    /// last character shown, whether locked or not.
    /// </summary>
    internal void UpdateAvatarInfos()
    {
        profile.AvatarName = _currentCharacter;
        _characterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetData(_currentCharacter);

        _menuSelectionPanel.SetText(Localization.Get(_characterData.nameLocalizationKey));

        _menuSelectionPanel.SetWeightStickValue();

        // The gauge receives the current boost, the maximum boost including the bonus, and the
        // lock state.
        _menuSelectionPanel.weightGauge.SetSliderValue(_characterData.CurrentBoost, _characterData.MaxBoostWithBonus, _characterData.IsLocked);

        // Locked characters get the buy button instead of the play button. OnNext checks the same
        // IsLocked flag.
        if (_characterData.IsLocked)
        {
            _menuSelectionPanel.ShowBuyButton();
        }
        else
        {
            _menuSelectionPanel.ShowPlayButton();
        }
    }

    internal override void OnNext(BKEventParameter a_parameter)
    {
        // _characterData stays null until UpdateAvatarInfos has run.
        if (_characterData != null)
        {
            if (_characterData.IsLocked)
            {
                // Among locked characters, only the "turtle" and "fish" keys react, both by firing
                // MoreFlaps. Any other locked character does nothing here.
                if (_characterData.SaveKey == "turtle")
                {
                    ServiceLocator<GameContext>.Instance.EventManager.FireEvent("MoreFlaps");
                }
                else if (_characterData.SaveKey == "fish")
                {
                    ServiceLocator<GameContext>.Instance.EventManager.FireEvent("MoreFlaps");
                }
            }
            else
            {
                profile.AvatarName = _currentCharacter;

                MenuModeSelectionPopup menuModeSelectionPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("MenuModeSelectionPopup") as MenuModeSelectionPopup;
                // The mode popup's sweat zone is given the "noads" child package.
                menuModeSelectionPopup.ShowSweatZone(ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage("noads"));
            }
        }
    }

    internal void OnPayToPlayRequestFromSweatPopup(BKEventParameter a_parameter)
    {
        // Closes the pay popup and only logs the video request. Nothing is unlocked here.
        ServiceLocator<GameContext>.Instance.panelManager.HidePanel("SweatPayToReplayPopup");
        FlurryController.LogDryEvent("sweat_paying_video");
    }

    internal void OnStoreRedirection(BKEventParameter a_parameter)
    {
        // An empty stringParameter forwards the same parameter as BuyWithRealMoney. Any other
        // value opens the wall offer panel on its second tab and requests the wall.
        if (string.IsNullOrEmpty(a_parameter.stringParameter))
        {
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent("BuyWithRealMoney", a_parameter);
        }
        else
        {
            (ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuWallOfferPanel") as MenuWallOfferPanel).SelectSecondTab();
            WallOfferRequested = true;
        }
    }

    internal void OnSelectModeRequestFromPopup(BKEventParameter a_parameter)
    {
        // Motion with no medal yet sets the medal to FakeUnlock and shows the tutorial.
        // OnCloseTutorial then swaps FakeUnlock for Bronze and starts MotionGameMode. Values other
        // than Motion, Touch and Dance are ignored.
        if (a_parameter.stringParameter.Equals("Motion"))
        {
            if (profile.CurrentlyUnlockedMedal == EMedal.None)
            {
                profile.CurrentlyUnlockedMedal = EMedal.FakeUnlock;
                this.OnAskTutorial(null);
            }
            else
            {
                _gameMode.ExitState.GameModeName = "MotionGameMode";
                GoToState(_gameMode.ExitState.StateId);
            }
        }
        else if (a_parameter.stringParameter.Equals("Touch"))
        {
            _gameMode.ExitState.GameModeName = "TouchGameMode";
            GoToState(_gameMode.ExitState.StateId);
        }
        else if (a_parameter.stringParameter.Equals("Dance"))
        {
            GoSweat(null);
        }
    }

    internal override void OnAskTutorial(BKEventParameter a_parameter)
    {
        base.OnAskTutorial(a_parameter);

        // Looks the panel up here if EnterState has not set it yet.
        if (_menuTutoPanel == null)
        {
            _menuTutoPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuTutorialPanel") as MenuTutoPanel;
        }

        _menuTutoPanel.ShowPanel();
    }

    internal override void OnCloseTutorial(BKEventParameter a_parameter)
    {
        base.OnCloseTutorial(a_parameter);

        // Only the FakeUnlock set by OnSelectModeRequestFromPopup leads on to the game. Closing a
        // tutorial opened any other way stays in the menu.
        if (profile.CurrentlyUnlockedMedal == EMedal.FakeUnlock) // No medal previous won
        {
            profile.CurrentlyUnlockedMedal = EMedal.Bronze;
            _gameMode.ExitState.GameModeName = "MotionGameMode";
            GoToState(_gameMode.ExitState.StateId);
        }
    }

    internal void OnNextProgressionFromTutoPopup(BKEventParameter a_parameter)
    {
        // Relies on _menuTutoPanel having been set by EnterState or OnAskTutorial.
        _menuTutoPanel.ShowNextPage();
    }

    internal void OnPreviousProgressionFromTutoPopup(BKEventParameter a_parameter)
    {
        _menuTutoPanel.ShowPreviousPage();
    }

    #endregion

    /// <summary>
    /// Called on each EnterState. It refreshes characters through PlayerCharacter.Update, then
    /// either runs the first-launch setup or applies the weight gained while away to the current
    /// character. It ends by calling UpdateFirstLaunch on the profile.
    /// </summary>
    internal void UpdateBubble()
    {
        ServiceLocator<GameContext>.Instance.PlayerCharacter.Update();

        System.DateTime now = System.DateTime.Now;

        bool currentAvatarWeightHasChanged = false;

        // FirstLaunch is a separate flag from IsFirstLaunch. This branch sets the localization
        // language from the system language (French, otherwise English), shows the welcome
        // message, grants FirstCoinsAmmount coins and saves.
        if (_playerProfile.FirstLaunch)
        {
            switch (UnityEngine.Application.systemLanguage)
            {
                case UnityEngine.SystemLanguage.French:
                    Localization.language = "Français";
                    break;

                default:
                    Localization.language = "English";
                    break;
            }

            MessagePopup.Show("MENU_WELCOME_TITLE", "MENU_WELCOME_CONTENT", "MENU_COMMON_OK", "PigWeightGain", true);

            _playerProfile.FirstLaunch = false;

            if (FirstCoinsAmmount > 0)
            {
                ServiceLocator<GameContext>.Instance.StoreDatasManager.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), FirstCoinsAmmount);
            }

            ServiceLocator<GameContext>.Instance.Profiles.Save();
        }
        else
        {
            CharacterData currentCharacterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter();

            // Only the entry whose key matches the current character's SaveKey is processed.
            // Records of other characters are left until that character is current.
            foreach (KeyValuePair<string, CharacterRecord> weightGainMessageData in _playerProfile.MapGainWeightMessageData)
            {
                if (weightGainMessageData.Key == currentCharacterData.SaveKey)
                {
                    TimeSpan timeToGainWeight = now - weightGainMessageData.Value.FirstLaunchSinceLastWeightGain;
                    float weightGainInGrams = 0f;

                    // Weight is added only after more than hoursNeedToGainWeight hours have passed
                    // since the record's timestamp. Below that, nothing changes and the timestamp
                    // is kept, so elapsed time keeps accumulating.
                    if (timeToGainWeight.TotalHours > _fitFlapMenuGameMode.hoursNeedToGainWeight)
                    {
                        CharacterData weightGainMessageDataCharacterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetData(weightGainMessageData.Key);

                        // weightGainInGrams starts as the CurrentBoost before the update. At the
                        // end of this block it becomes before minus after, and the popup receives
                        // its negation.
                        weightGainInGrams = weightGainMessageDataCharacterData.CurrentBoost;

                        float weightBeforeLosing = weightGainMessageDataCharacterData.CurrentWeight;

                        // The added weight is weightGain / 1000 per hoursNeedToGainWeight, scaled
                        // by the hours away. Example: weightGain 500, hoursNeedToGainWeight 24 and
                        // 48 hours away add 0.5 × 2 = 1.0 to CurrentWeight before WeightToRatio
                        // turns it into a ratio.
                        float endWeight = weightGainMessageDataCharacterData.WeightToRatio(weightGainMessageDataCharacterData.CurrentWeight + _fitFlapMenuGameMode.weightGain / 1000f * ((float)timeToGainWeight.TotalHours / _fitFlapMenuGameMode.hoursNeedToGainWeight));

                        // Update variables
                        weightGainMessageData.Value.CurrentWeight = endWeight;
                        // The same ratio goes to the saved record and to the live character data.
                        weightGainMessageDataCharacterData.WeightRatio = endWeight;
                        // Resetting the timestamp to now makes the next gain count only the hours
                        // after this one.
                        weightGainMessageData.Value.FirstLaunchSinceLastWeightGain = now;
                        // WeightScale is CurrentWeight read after the new ratio is set, minus the
                        // weight read before it. This is the gain for this visit, which the popup
                        // displays.
                        weightGainMessageDataCharacterData.WeightScale = weightGainMessageDataCharacterData.CurrentWeight - weightBeforeLosing;

                        currentAvatarWeightHasChanged = true;

                        weightGainInGrams -= weightGainMessageDataCharacterData.CurrentBoost;
                    }

                    if (currentAvatarWeightHasChanged)
                    {
                        ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("MenuWeightGainPopup");
                        MenuWeightGainPopup weightGainPopup = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuWeightGainPopup") as MenuWeightGainPopup;

                        // The arguments are: the sprite, the gain, the boost change (after minus
                        // before), the weight above minWeight before the gain (current minus
                        // minimum minus the gain), and the full range maxWeight - minWeight.
                        weightGainPopup.SetWeightGains(currentCharacterData.gameSpriteName, currentCharacterData.WeightScale, weightGainInGrams * -1f, currentCharacterData.CurrentWeight - currentCharacterData.minWeight - currentCharacterData.WeightScale, currentCharacterData.maxWeight - currentCharacterData.minWeight);

                        // Hours are truncated to an int, so 30.7 hours away shows as 30.
                        weightGainPopup.SetWelcomeMessage(string.Format(Localization.Get("MENU_WELCOME_BACK_MSG_{0}_{1}"), (int)timeToGainWeight.TotalHours, Localization.Get(currentCharacterData.nameLocalizationKey)));

                        // Example: a fitBonus of 0.05 gives 50.
                        int bonusBoostLengthInCm = (int)(_fitFlapMenuGameMode.fitBonus * 1000f);

                        string additionalInfos = string.Format(Localization.Get("COMMON_INSTANT_LOOSE_WEIGHT_{0}"), bonusBoostLengthInCm.ToString());

                        weightGainPopup.SetLoseWeightVideoText(additionalInfos);

                        // Lets OnWeightUpdated refresh the avatar infos with the new weight.
                        ServiceLocator<GameContext>.Instance.EventManager.FireEvent("WeightUpdated");
                    }
                }
            }
        }

        // Runs on every call, on both branches.
        _playerProfile.UpdateFirstLaunch();
    }

    #region BubbleCoroutine
    /// <summary>
    /// Runs until the selection has stayed unchanged for one second. It then shows a random bubble
    /// text and clears _bubbleCoroutine, so a later change can start a new one.
    /// </summary>
    private IEnumerator WaitSelectionStabilisation()
    {
        float avatarSelectionStabilisationTimer = 0;
        while (avatarSelectionStabilisationTimer < 1f)
        {
            // Any click since the last frame restarts the wait from zero, so fast cycling keeps
            // delaying the bubble.
            if (_hasChangedSelection)
            {
                avatarSelectionStabilisationTimer = 0;
                _hasChangedSelection = false;
            }

            avatarSelectionStabilisationTimer += UnityEngine.Time.deltaTime;

            // Yielding a plain value resumes on the next frame, so the timer grows by one frame's
            // deltaTime per pass.
            yield return -1;
        }

        string bubbleDescription = string.Empty;

        // The value falls in [0, 2). Below 0.75 (37.5%) a fat message is picked, but only when
        // WeightRatio is at least 0.5. From 0.75 to 1.5 (37.5%) a normal message is picked. At 1.5
        // or above (25%) nothing is shown.
        float randomvalue = UnityEngine.Random.Range(0f, 2.0f);
        if (randomvalue < 0.75f)
        {
            // _characterData was set by UpdateAvatarInfos, either on entry or on the last
            // selection change.
            if (_characterData.WeightRatio >= 0.5f)
            {
                // The int overload of Range excludes its upper bound, so indices run from 0 to
                // nbMsgFat - 1.
                bubbleDescription = "MENU_BUBBLE_FAT_" + UnityEngine.Random.Range(0, nbMsgFat).ToString();
            }
        }
        else if (randomvalue < 1.5f)
        {
            bubbleDescription = "MENU_BUBBLE_NORMAL_" + UnityEngine.Random.Range(0, nbMsgNormal).ToString();
        }

        // An empty description leaves the bubble as it is.
        if (bubbleDescription != string.Empty)
        {
            _menuSelectionPanel.SetText(true, Localization.Get(bubbleDescription));
        }

        _bubbleCoroutine = null;
    }
    #endregion
}
