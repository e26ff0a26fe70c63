using BKTools;
using System;
using UnityEngine;
using Core;

/// <summary>
/// La Menu ffffb state
/// </summary>
class MenuFFFBState : AFitFlapMenuState
{
    internal BKFBPanel m_Panel;

    #region Overrides

    /// <summary>
    /// Index of the panel this state uses.
    /// </summary>
    internal override int panelIndex
    {
        get { return 1004; }   
    }

    /// <summary>
    /// Only logs the entry on top of the base behaviour.
    /// </summary>
    internal override void EnterState()
    {
        base.EnterState();

        FlurryController.LogDryEvent("Dry_entering_facebook");
    }

    /// <summary>
    /// Each key subscribed here is unsubscribed with the same handler in UnregisterForEvents.
    /// </summary>
    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("LoginFBRequest", OnFBLoginRequest);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("LogoutFBRequest", OnFBLogoutRequest);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("InviteFriendsRequest", OnFBInviteFriendsRequest);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ViewFriendsScoreRequest", OnFBViewFriendsScoreRequest);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();

        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("LoginFBRequest", OnFBLoginRequest);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("LogoutFBRequest", OnFBLogoutRequest);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("InviteFriendsRequest", OnFBInviteFriendsRequest);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ViewFriendsScoreRequest", OnFBViewFriendsScoreRequest);
    }
    #endregion

    /// <summary>
    /// Raises the FB login request event.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    private void OnFBLoginRequest(BKEventParameter parameter)
    {
    }

    /// <summary>
    /// Raises the FB logout request event.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    private void OnFBLogoutRequest(BKEventParameter parameter)
    {
    }

    /// <summary>
    /// Raises the FB send invitation to play request event.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    private void OnFBInviteFriendsRequest(BKEventParameter parameter)
    {
    }

    /// <summary>
    /// Raises the FB view friends score request event.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    private void OnFBViewFriendsScoreRequest(BKEventParameter parameter)
    {
    }

    /// <summary>
    /// Raises the FB logout event.
    /// </summary>
    private void OnFBLogout()
    {
    }

    private void HandleonFBPictureDownloadSucceeded(Texture profilPicture, string userID)
    {
    }
}
