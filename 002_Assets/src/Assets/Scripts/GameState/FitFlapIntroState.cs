/*
 * Runs the boost intro that opens each run. On entry it resets lighting, scenery managers and the
 * avatar, then each frame derives the score from the camera intro's completion ratio. This
 * continues until a ReachedBoostDistance event arrives. The event only sets BoostReached; the next
 * UpdateState call then returns OutState's id, or Loading if none is set. ExitState clears the
 * flag and takes the avatar, camera and tombs out of intro mode. UpdateState uses the panel and
 * character data cached in EnterState, so EnterState must run first.
 */
using UnityEngine;
using Core;


internal class FitFlapIntroState : AFitFlapGameState
{
    public float BoostMultiplier = 1f;

    /// <summary>
    /// Set only by the ReachedBoostDistance handlers, read at the top of UpdateState and cleared in
    /// ExitState, so a later run of the intro starts unfinished.
    /// </summary>
    protected bool BoostReached = false;

    private GameIntroPanel _gameIntroPanel;
    /// <summary>
    /// Cached in EnterState; UpdateState divides by its CurrentBoost every frame.
    /// </summary>
    private CharacterData _characterData;

    public FitFlapIntroState() : base()
    {
    }

    internal override int StateId
    {
        get { return (int)FitFlapGameStates.Intro; }
    }

    internal override void EnterState()
    {
        base.EnterState();

        GameMode.timeCycle.OnSceneLight(0f);
        GameMode.ResetLight();
		CommonPanel.SetFlapsCount(ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()));
		CommonPanel.SetAnimation(0);
        
        // Find My GameIntroPanel
        _gameIntroPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("GameIntroPanel") as GameIntroPanel;
        _characterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter();
        // Shows the boost this run will cover against the character's maximum boost with bonus.
        _gameIntroPanel.SetBoostDistance(_characterData.CurrentBoost, _characterData.MaxBoostWithBonus);
		
        // life
        PlayPanel.lifeWidget.SetData(ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCharacter(Profile.CharacterIndex).TotalHitpoints, false);
		
        if (GameMode.AvatarControl != null)
        {
            GameMode.AvatarControl.ResetZero();
            GameMode.AvatarControl.LifeNumber = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCharacter(Profile.CharacterIndex).TotalHitpoints;
            if (GameMode.AvatarControl.Animator != null)
            {
                // put avatar in flying posture
                GameMode.AvatarControl.Animator.SwitchBoost(true);
                if (GameMode.AvatarControl != null)
                {
                    if (GameMode.AvatarControl.SoundAnimator != null)
                    {
                        GameMode.AvatarControl.SoundAnimator.Boost();
                    }
                }
                GameMode.AvatarControl.Animator.ModifyWeight(Character.WeightRatio);
                GameMode.AvatarControl.Animator.Visible(true);  //Never place visible at the end of the boost
            }
        }

        if (GameMode.GatesManager != null)
        {
            // Put Coins Manager in defaults
            GameMode.CoinsManager.ResetAll();

            // Each manager returns to its starting position before the intro begins scrolling, and
            // the tomb generator is reset along with its manager.
            GameMode.GatesManager.ResetZero();
            GameMode.CoinsManager.ResetZero();
            if (GameMode.TombsManager)
            {
                GameMode.TombsManager.ResetZero();
                GameMode.TombsManager.Generator.ResetZero();
            }

            if (GameMode.GatesManager.Generator.CurrentPattern != null)
            {
                GameMode.GatesManager.Generator.CurrentPattern.ResetZero();
            }
        }

        // Speed grows more negative with boost: a CurrentBoost of 2000 gives -5 + 2 * -30 = -65 on
        // x, and UpdateState later copies this value into TombsVelocity.
        if (GameMode.UIParallax != null)
        {
            // Compute the speed of the UIParallax during the intro depending on the boost distance
            GameMode.UIParallax.ScrollingSpeed.x = -5f + Character.CurrentBoost / 1000f * -30f;
        }

        if (GameMode.CameraAnimator != null)
        {
            GameMode.CameraAnimator.PlayIntro = true;
        }

        // Tombs Manager
        if (GameMode.TombsManager != null)
        {
            // Gives the tombs manager the avatar's horizontal position as its reference point.
            GameMode.TombsManager.CurrentAvatarXPosition = GameMode.AvatarControl.Motion.Transform.localPosition.x;
        }
    }

    internal override int UpdateState()
    {
        // The slider falls from 1 toward 0 as the score nears the boost: with CurrentBoost 1000
        // and Score 250 it shows 0.75. A zero boost would divide by zero, so the slider is pinned
        // to 0 instead.
        if (_characterData.CurrentBoost > 0)
            _gameIntroPanel.UpdateBoostSlider((_characterData.CurrentBoost - GameMode.Score) / _characterData.CurrentBoost);
        else
            _gameIntroPanel.UpdateBoostSlider(0f);

        // Checked before any movement, so the frame that sees the flag leaves without advancing
        // score or scenery.
        if (BoostReached)
        {
            if (OutState != null ) {return OutState.StateId;}
            return (int)FitFlapGameStates.Loading;
        }

        if (GameMode.AvatarControl.State == AvatarControl.AvatarState.Running)
        {
            // UIParallax
            if ( GameMode.UIParallax != null)
            {
                // Vertical velocity follows 0.75 * cos(ratio * PI): 0.75 at ratio 0, 0 at 0.5 and
                // -0.75 at 1. It is positive over the first half of the intro and negative over
                // the second, and it is only applied when UIParallax exists.
                GameMode.UIParallax.MoveParallax();
                // AvatarControl
                GameMode.AvatarControl.Motion.VerticalVelocity = 0.75f * Mathf.Cos(GameMode.CameraAnimator.IntroCompletionRatio*Mathf.PI);
                GameMode.AvatarControl.Motion.UpdateVerticalPosition();
            }

            if ( GameMode.CameraAnimator != null)
            {
                // Distance comes straight from camera progress: a ratio of 0.4 with a boost of
                // 2000 gives a score of 800, which OnDistanceChanged then reports.
                GameMode.Score = GameMode.CameraAnimator.IntroCompletionRatio * Character.CurrentBoost;
                OnDistanceChanged(GameMode.Score);
            }
        }
        // GatesManager
        GameMode.GatesManager.Generator.CurrentPattern.UpdatePattern(GameMode.Score);

        // Camera
        if ( GameMode.CameraAnimator != null)
        {
            GameMode.CameraAnimator.AnimateCamera();
        }

        // Tombs Manager
        if (GameMode.TombsManager != null)
        {
            // Tombs are added or removed against the current score, then scroll at the parallax's
            // x speed.
            GameMode.TombsManager.CurrentScore = GameMode.Score;
            GameMode.TombsManager.TryToAddOrRemoveTombs();
            GameMode.TombsManager.TombsVelocity = GameMode.UIParallax.ScrollingSpeed.x;
        }

        return base.UpdateState();
    }

    internal override void ExitState()
    {
        base.ExitState();

        // AvatarControl
        if (GameMode.AvatarControl != null)
        {
            if (GameMode.AvatarControl.Animator != null)
            {
                GameMode.AvatarControl.Animator.SwitchBoost(false);
            }
        }

        if (GameMode.CameraAnimator != null)
        {
            GameMode.CameraAnimator.PlayIntro = false;
        }

        
        BoostReached = false;

        if (GameMode.TombsManager != null)
        {
            // Lets the tombs manager and its generator keep running into the next state.
            GameMode.TombsManager.Continue = true;
            GameMode.TombsManager.Generator.Continue = true;
        }
    }

    // Events
    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ReachedBoostDistance", new EventBus.EventCallback(OnBoostDistanceReached));
    }
    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ReachedBoostDistance", new EventBus.EventCallback(OnBoostDistanceReached));
    }
    
    internal void OnBoostDistanceReached(BKEventParameter evParams)
    {
        BoostReached = true;
    }

    /// <summary>
    /// Parameterless overload sets the same flag for callers outside the event bus.
    /// </summary>
    internal void OnBoostDistanceReached()
    {
        BoostReached = true;
    }
}
