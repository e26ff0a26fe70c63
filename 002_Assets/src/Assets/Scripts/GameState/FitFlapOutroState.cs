/*
 * Plays the camera outro after a run and waits for the EndOfCameraOutroAnimation event, whose
 * handler sets OutroFinished. The next UpdateState then returns OutState's id, or GameOver if none
 * is set. Until then each frame animates the camera and scrolls the parallax while the avatar is
 * running. When FlapStatus is off, the avatar is stunned on entry and dies with its death sound on
 * exit.
 */
using UnityEngine;
using Core;


internal class FitFlapOutroState : AFitFlapGameState
{
    protected bool OutroFinished;

    public FitFlapOutroState() : base()
    {
    }

    internal override int StateId
    {
        get { return (int)FitFlapGameStates.Outro; }
    }

    internal override void EnterState()
    {
        base.EnterState();

        if (GameMode.CameraAnimator != null)
        {
            GameMode.CameraAnimator.PlayOutro = true;
        }
        if (!ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
        {    
            if(GameMode.AvatarControl != null && GameMode.AvatarControl.SoundAnimator != null)
                GameMode.AvatarControl.SoundAnimator.Stun();
        }
    }

    internal override int UpdateState()
    {
        // Checked first, so once the event arrives no further camera or parallax update happens
        // before the switch.
        if (OutroFinished)
        {
            if (OutState != null) { return OutState.StateId; }
            return (int)FitFlapGameStates.GameOver;
        }
        if (GameMode.AvatarControl.State == AvatarControl.AvatarState.Running)
        {
            GameMode.UIParallax.MoveParallax();
        }

        if (GameMode.CameraAnimator != null)
        {
            GameMode.CameraAnimator.AnimateCamera();
        }
        return base.UpdateState();
    }

    internal override void ExitState()
    {
        base.ExitState();

        // Cleared so the next outro waits for a new end event.
        OutroFinished = false;
        if (GameMode.CameraAnimator != null)
        {
            GameMode.CameraAnimator.PlayOutro = false;
        }

        if (!ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
        {                       
            if (GameMode.AvatarControl != null)
            {
                GameMode.AvatarControl.Animator.Die();
            }

            if(GameMode.AvatarControl != null && GameMode.AvatarControl.SoundAnimator != null)
                GameMode.AvatarControl.SoundAnimator.Death();
        }
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("EndOfCameraOutroAnimation", new EventBus.EventCallback(OnOutroAnimationEnded));
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("EndOfCameraOutroAnimation", new EventBus.EventCallback(OnOutroAnimationEnded));
    }

    internal void OnOutroAnimationEnded(BKEventParameter evParams)
    {
        OutroFinished = true;
    }

    /// <summary>
    /// Parameterless overload sets the same flag for direct calls.
    /// </summary>
    internal void OnOutroAnimationEnded()
    {
        OutroFinished = true;
    }
}
