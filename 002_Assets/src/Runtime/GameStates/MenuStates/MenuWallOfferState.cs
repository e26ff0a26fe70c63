/*
 * Achievements and store screen. On entry it hides the common panel's step buttons. On first
 * launch it also clears IsFirstLaunch and opens its second tab, the wall that
 * MenuAvatarSelectionState requests through WallOfferRequested. Achievement action buttons store
 * the achievement's action in the game mode's nextAction, then jump to a game mode or to another
 * state. MenuAvatarSelectionState.EnterState reads that nextAction and resets it. Claim buttons
 * claim the achievement and refresh the common panel badge.
 */
using System;
using Core;

/// <summary>
/// La Menu wall offer state
/// </summary>
class MenuWallOfferState : AFitFlapMenuState
{
    /// <summary>
    /// Les character data
    /// </summary>
    private CharacterData _characterData;

    /// <summary>
    /// Le player profile
    /// </summary>
    PlayerProfile _playerProfile;

    /// <summary>
    /// Le Menu wall offer panel
    /// </summary>
    private MenuWallOfferPanel _menuWallOfferPanel;

    #region Overrides

    internal override int panelIndex
    {
        get { return 3007; }
    }

    internal override void EnterState()
    {
        base.EnterState();

        // The step arrows are turned off on every entry.
        commonPanel.nextStepButton.SetActive(false);
        commonPanel.previousStepButton.SetActive(false);

        _menuWallOfferPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuWallOfferPanel") as MenuWallOfferPanel;
        _playerProfile = ServiceLocator<GameContext>.Instance.Profiles.GetValue();

        // Clearing the flag here ends the wall request that MenuAvatarSelectionState makes while
        // IsFirstLaunch is true. The first visit opens on the second tab and is logged as a store
        // entry; later visits are logged as achievements entries.
        if (_playerProfile.IsFirstLaunch)
        {
            FlurryController.LogDryEvent("Dry_entering_store");

            _playerProfile.IsFirstLaunch = false;
            _menuWallOfferPanel.SelectSecondTab();
        }
        else
        {
            FlurryController.LogDryEvent("Dry_entering_achievements");
        }
    }

    internal override int UpdateState()
    {
        // Here "Achievements" and "MoreFlaps" only change the tab: the wall is not requested again.
        WallOfferRequested = false;
        return base.UpdateState();
    }

    internal override void ExitState()
    {
        // ActionMode is called on the game mode after the base exit.
        base.ExitState();

        ((FitFlapMenuGameMode)(gameMode)).ActionMode();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("Action", OnActionButtonPressed);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("Claim", OnClaimButtonPressed);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("Store", OnStorePressed);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("Action", OnActionButtonPressed);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("Claim", OnClaimButtonPressed);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("Store", OnStorePressed);

    }
    #endregion

    #region Events

    private void OnStorePressed(BKEventParameter a_args)
    {
        GoToState(1005);
    }

    private void OnActionButtonPressed(BKEventParameter a_args)
    {
        // stringParameter must be an EAchievementKey name. Enum.Parse throws ArgumentException for
        // any other text.
        EAchievementKey key = (EAchievementKey)Enum.Parse(typeof(EAchievementKey), a_args.stringParameter);
        BasicAchievement achievement = ServiceLocator<GameContext>.Instance.AchievementManager.GetAchievementEntry(key);

        ((FitFlapMenuGameMode)gameMode).nextAction = achievement.action;

        // nextAction is stored before the switch for every action. When Play, Sweat, Danse or
        // MoreGame go to 3002, the panelIndex of MenuAvatarSelectionState, its EnterState finds
        // the action and runs it once there.
        switch (achievement.action)
        {
            // Login only fires ShowFacebook. Like and Invite leave nextAction set but do nothing
            // else here.
            case MenuItem.Login:
                ServiceLocator<GameContext>.Instance.EventManager.FireEvent("ShowFacebook");
                break;
            case MenuItem.Like:
                break;
            case MenuItem.Invite:
                break;
            // PlayFlap and PlayTap pick MotionGameMode or TouchGameMode directly, the same way the
            // avatar state's mode popup does.
            case MenuItem.PlayFlap:
                _gameMode.ExitState.GameModeName = "MotionGameMode";
                GoToState(_gameMode.ExitState.StateId);
                break;
            case MenuItem.PlayTap:
                _gameMode.ExitState.GameModeName = "TouchGameMode";
                GoToState(_gameMode.ExitState.StateId);
                break;
            case MenuItem.Play:
                GoToState(3002);
                break;
            case MenuItem.Sweat:
                GoToState(3002);
                break;
            case MenuItem.Danse:
                GoToState(3002);
                break;
            case MenuItem.Settings:
                GoToState(1006);
                break;
            // Store stays in this state and switches to the second tab, the one opened on first
            // launch.
            case MenuItem.Store:
                _menuWallOfferPanel.SelectSecondTab();
                break;
            case MenuItem.MoreGame:
                GoToState(3002);
                break;
            default:
                break;
        }
    }

    private void OnClaimButtonPressed(BKEventParameter a_args)
    {
        // Same parsing rule as in OnActionButtonPressed.
        EAchievementKey achievementKey = (EAchievementKey)Enum.Parse(typeof(EAchievementKey), a_args.stringParameter);
        ServiceLocator<GameContext>.Instance.AchievementManager.ClaimAchievement(achievementKey);

        FlurryController.LogDryEvent("Dry_achievements_claim_" + achievementKey.ToString());

        MenuCommonPanel menuCommonPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuCommonPanel") as MenuCommonPanel;
        menuCommonPanel.UpdateAchievementCount(ServiceLocator<GameContext>.Instance.AchievementManager.GetClaimableCount());
    }

    private void FBLoginRequest()
    {
    }

    private void FBInviteRequest()
    {
    }

    private void FBLikeRequest()
    {
    }

    private void OnApplicationFocus(bool focusStatus)
    {
    }
    #endregion
}
