/*
 * Leaderboard menu state that remembers the last chosen tab in _selectedType and restores it on
 * every entry by calling the matching tab handler. Before that, it fills local scores for the
 * Motion and Touch modes whenever _hasInitializedLocalScores is false. The panel's tab events
 * update _selectedType through the same handlers. The FB login and invite handlers and
 * GetFacebookScores do no work.
 */
using System;
using System.Collections.Generic;
using Core;

/// <summary>
/// La Menu leaderboard state
/// </summary>
partial class MenuLeaderboardState : AFitFlapMenuState
{
    /// <summary>
    /// Le Selected type
    /// </summary>
    ESelectedType _selectedType;

    /// <summary>
    /// Le Leaderboard panel
    /// </summary>
    MenuLeaderboardPanel _leaderboardPanel;

    /// <summary>
    /// Si on à ser les scores locaux
    /// </summary>
    bool _hasInitializedLocalScores;

    /// <summary>
    /// Si on poste les scores
    /// </summary>
    bool _bPostScores;

    #region Overrides
    
    internal override int panelIndex
    {
        get { return 3009; }
    }

    internal override void EnterState()
    {
        base.EnterState();

        _leaderboardPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("MenuLeaderboardPanel") as MenuLeaderboardPanel;
        

        if (!_hasInitializedLocalScores)
        {
            SetLocalScores(EGameModeType.Motion);
            SetLocalScores(EGameModeType.Touch);
        }

        // The handlers store the tab back, so the choice survives leaving and re-entering. On
        // first entry _selectedType holds its default, Flappy, which opens the Motion tab and
        // stores World. Friends maps to the Touch tab.
        switch (_selectedType)
        {
            case ESelectedType.Friends:
                OnTouchSelected(null);
                break;
            case ESelectedType.World:
                OnMotionSelected(null);
                break;
            case ESelectedType.Flappy:
                OnMotionSelected(null);
                break;
            case ESelectedType.FacebookLeaderboard:
                OnFacebookSelect(null);
                break;
        }

        FlurryController.LogDryEvent("Dry_entering_leaderboards");
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("OnMotionTabSelected", OnMotionSelected);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("OnTouchTabSelected", OnTouchSelected);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ShowFacebookScores", OnFacebookSelect);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("LoginFBRequest", OnFBLoginRequest);

        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("InviteFriendsRequest", OnFBInviteRequest);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("OnMotionTabSelected", OnMotionSelected);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("OnTouchTabSelected", OnTouchSelected);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ShowFacebookScores", OnFacebookSelect);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("LoginFBRequest", OnFBLoginRequest);

        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("InviteFriendsRequest", OnFBInviteRequest);

    }

    /// <summary>
    /// Records World, which EnterState maps back to this handler on re-entry.
    /// </summary>
    internal virtual void OnMotionSelected(BKEventParameter ignored)
    {
        _selectedType = ESelectedType.World;
    }

    /// <summary>
    /// Records Friends, which EnterState maps back to the Touch tab.
    /// </summary>
    internal virtual void OnTouchSelected(BKEventParameter ignored)
    {
        _selectedType = ESelectedType.Friends;
    }

    /// <summary>
    /// Leaves _selectedType unchanged.
    /// </summary>
    internal virtual void OnFacebookSelect(BKEventParameter ignored)
    {
    }

    /// <summary>
    /// Raises the FB login request event.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    private void OnFBLoginRequest(BKEventParameter parameter)
    {
    }

    /// <summary>
    /// Always returns a new, empty list.
    /// </summary>
    private List<PlayerData> GetFacebookScores()
    {
        List<PlayerData> friendsList = new List<PlayerData>();

        return friendsList;
    }

    /// <summary>
    /// Raises the FB send invitation to play request event.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    private void OnFBInviteRequest(BKEventParameter param)
    {
    }
    #endregion

    /// <summary>
    /// Flappy is the first member, so it is the default value of _selectedType.
    /// </summary>
    private enum ESelectedType
    {
        Flappy,
        Friends,
        World,
        FacebookLeaderboard,
    }
}
