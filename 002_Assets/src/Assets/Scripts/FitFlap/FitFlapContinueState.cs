/*
 * Runs the revive offer that follows a death. On entry it prices a continue and shows the panel
 * with either that price or the amount still required; the price grows geometrically with each
 * revive in a row. Event handlers only set flags: a Continue event pays and tells the gates,
 * coins, tombs and avatar to resume, while a Timeout or Skip event starts the death animation.
 * UpdateState reads those flags each frame and returns state 5 on a rescue, or OutState once the
 * death animation has run for deathAnimDuration seconds. The try counter keeps its value between
 * visits and is cleared only when the offer times out.
 */
using UnityEngine;
using Core;

class FitFlapContinueState : AFitFlapGameState
{
    public int baseContinueCost = 10;
    public int costMultiplierPerTry = 5;
    public int deathAnimDuration = 3;   //secs

    private bool rescue = false;
	private bool timeout = false;
	
	private bool dieAnim = false;
	
	private int continueCost;
	
	private int currentTryCount;
	
	private GameContinuePanel panel;
    private float deathTimer;

    internal override int StateId
    {
        get { return 7; }
    }
	
	internal override void EnterState ()
	{
		base.EnterState();

        if (GameMode.AvatarControl != null)
        {
            if (GameMode.AvatarControl.SoundAnimator != null)
            {
                GameMode.AvatarControl.SoundAnimator.Stun();
            }
        }

        // Cost is base × multiplier^(tries + 1). With the defaults, the first offer costs 10 × 5 =
        // 50, and after one revive without a timeout it costs 10 × 25 = 250. Mathf.Pow returns a
        // float, which is truncated to int here.
        continueCost = baseContinueCost * (int)Mathf.Pow(costMultiplierPerTry, currentTryCount + 1);
		
		// These flags and the timer are fields that outlive a visit, so they must be cleared on
		// every entry or a previous rescue or timeout would fire at once.
		timeout = false;
        rescue = false;
		dieAnim = false;
        deathTimer = 0f;
        panel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("GameContinuePanel") as GameContinuePanel;

        if (_gameMode.myMode == 2)
        {
            panel.ResetReviveDisabled();
        }
        else
        {
            panel.ResetRevivePanel();
        }

        // Affordability counts the stored coin credit plus the coins collected this run. For
        // example, a cost of 50 with 30 stored and 25 in the run is affordable, so the panel shows
        // the cost rather than the requirement.
        if (continueCost > 
            ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()) + GameMode.Coins)
        {
            panel.SetReviveRequirement(continueCost);
        }
        else
        {
            panel.SetReviveCost(continueCost);
        }
		
	}

	internal override int UpdateState ()
	{
		if (dieAnim == true)
		{
			// dieAnim is set only by OnContinueTimeout. From then on, frame time accumulates until
			// deathAnimDuration (3 s by default), so the death animation can play before the state
			// is left.
			deathTimer += Time.deltaTime;		
			
			if (deathTimer >= deathAnimDuration)
			{   
				timeout = true;
			}
		}
		
		// Rescue is tested before timeout, so a continue accepted during the death animation still
		// wins.
		if (rescue == true)
		{
            ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Revive", 1);
			
			return 5;
		}
		
		if (timeout == true)
		{
            // Clearing the count puts the next offer back at the first-try price.
            currentTryCount = 0;
			
			return OutState.StateId;
		}
		else
		{
			return base.UpdateState();	
		}
		
	}
	
	internal override void ExitState ()
	{
		base.ExitState ();
		
		if (GameMode.AvatarControl != null)
		{
			if (GameMode.AvatarControl.SoundAnimator != null)
			{
				GameMode.AvatarControl.SoundAnimator.DeactivateAll();
			}
		}
	}
	
	#region BK event methods
	
	protected override void RegisterForEvents()
	{
		base.RegisterForEvents();
		
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.Continue, OnContinuePressed);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("Timeout", OnContinueTimeout);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("Skip", OnSkip);
	}
	
	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.Continue, OnContinuePressed);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("Timeout", OnContinueTimeout);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("Skip", OnSkip);
	}	
	
	internal void OnContinuePressed(BKEventParameter a)
	{
		currentTryCount++;
		rescue = true;
        // Stored credit is used first and the run's coins cover the rest. With a cost of 50, 30
        // stored and 40 in the run, all 30 stored coins are spent and the run drops to 20. When
        // stored credit exceeds the cost, only the store is charged.
        if (continueCost >= ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()))
        {
            GameMode.Coins -= (continueCost - ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()));
            bool spentAll = ServiceLocator<GameContext>.Instance.StoreDatasManager.Spend(Currencies.CurrencyKind.Coins.ToString(), ServiceLocator<GameContext>.Instance.StoreDatasManager.GetCredit(Currencies.CurrencyKind.Coins.ToString()));
        }
        else
        {
            bool spentCost = ServiceLocator<GameContext>.Instance.StoreDatasManager.Spend(Currencies.CurrencyKind.Coins.ToString(), continueCost);
        }
        // The coin display is refreshed and the profile saved right after the spend.
        OnFlapsChanged(GameMode.Coins);
        ServiceLocator<GameContext>.Instance.Profiles.Save();
		
		// Each present manager and the avatar get their Continue flag, so play resumes where it
		// stopped once UpdateState returns state 5.
		if (GameMode.GatesManager != null)
		{
			GameMode.GatesManager.Continue = true;
		}
		
		if (GameMode.CoinsManager != null)
		{
			GameMode.CoinsManager.Continue = true;
		}
		
		if (GameMode.TombsManager != null)
		{
			GameMode.TombsManager.Continue = true;	
			if (GameMode.TombsManager.Generator != null)
			{
				GameMode.TombsManager.Generator.Continue = true;	
			}
		}
		
		if (GameMode.AvatarControl != null)
		{
			GameMode.AvatarControl.Continue = true;
			
			if (GameMode.AvatarControl.Animator != null)
			{
				GameMode.AvatarControl.Animator.Continue();
			}
		}
		
		// The event name ends with the new try count, so each revive in a row logs a distinct
		// name.
		FlurryController.LogDryEvent("Dry_reviving_x" + currentTryCount);
		
	}
	
	internal void OnContinueTimeout(BKEventParameter a)
	{
		// Timeout and Skip can both arrive; this guard starts the death sequence only once and
		// leaves the running timer untouched.
		if (dieAnim == true)
		{
			return;
		}
		dieAnim = true;
		if (GameMode.AvatarControl != null)
		{
			GameMode.AvatarControl.Animator.Die();
		}
		
		if (GameMode.AvatarControl != null)
		{
			if (GameMode.AvatarControl.SoundAnimator != null)
			{
				GameMode.AvatarControl.SoundAnimator.Death();
			}
		}
		
		panel.PlayReviveFade();
		
	}
	
	internal void OnSkip(BKEventParameter a)
	{
		// Skipping the offer takes exactly the same path as letting it time out.
		OnContinueTimeout(a);
	}
	
	#endregion
	
	
}
