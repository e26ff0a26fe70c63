/*
 * Keeps the base loading behaviour and, when leaving it, loads the avatar through the game mode
 * and then dismisses the panel manager's ddolOverlay.
 */
using UnityEngine;
using Core;

internal class FitFlapLoadingState : BKLoadingState
{
    public FitFlapLoadingState() : base()
    {
    }

    internal override void EnterState()
    {
        base.EnterState();
    }

    internal override int UpdateState()
    {
        return base.UpdateState();
    }

    internal override void ExitState()
    {
        base.ExitState();

        _gameMode.LoadAvatar();
        ServiceLocator<GameContext>.Instance.panelManager.ddolOverlay.Dismiss();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
    }
}
