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
	
	internal override void OnEnter ()
	{
		base.OnEnter();

        if (GameMode.AvatarControl != null)
        {
            if (GameMode.AvatarControl.SoundAnimator != null)
            {
                GameMode.AvatarControl.SoundAnimator.Stun();
            }
        }

        continueCost = baseContinueCost * (int)Mathf.Pow(costMultiplierPerTry, currentTryCount + 1);
		
		timeout = false;
        rescue = false;
		dieAnim = false;
        deathTimer = 0f;
        panel = ServiceLocator<GameContext>.Instance.uiManager.GetCurrentWindow("GameContinuePanel") as GameContinuePanel;

        if (_gameMode.myMode == 2)
        {
            panel.ResetReviveDisabled();
        }
        else
        {
            panel.ResetRevivePanel();
        }

        if (continueCost > 
            ServiceLocator<GameContext>.Instance.wallet.GetAmount(Currencies.CurrencyKind.Coins.ToString()) + GameMode.Coins)
        {
            panel.SetReviveRequirement(continueCost);
        }
        else
        {
            panel.SetReviveCost(continueCost);
        }
		
	}

	internal override int Update ()
	{
		if (dieAnim == true)
		{
			deathTimer += Time.deltaTime;		
			
			if (deathTimer >= deathAnimDuration)
			{   
				timeout = true;
			}
		}
		
		if (rescue == true)
		{
            int id = ServiceLocator<GameContext>.Instance.audioManager.PlaySound("SFX_Revive", 1);
			
			return 5;
		}
		
		if (timeout == true)
		{
            currentTryCount = 0;
			
			OnContinueTimeout(null);
			return OutState.StateId;
		}
		else
		{
			return base.Update();	
		}
		
	}
	
	internal override void Exit ()
	{
		base.Exit ();
		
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
		
		ServiceLocator<GameContext>.Instance.dispatcher.AddListener(BKEventType.Continue, OnContinuePressed);
		ServiceLocator<GameContext>.Instance.dispatcher.AddListener("Timeout", OnContinueTimeout);
        ServiceLocator<GameContext>.Instance.dispatcher.AddListener("Skip", OnSkip);
	}
	
	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.dispatcher.RemoveListener(BKEventType.Continue, OnContinuePressed);
		ServiceLocator<GameContext>.Instance.dispatcher.RemoveListener("Timeout", OnContinueTimeout);
        ServiceLocator<GameContext>.Instance.dispatcher.RemoveListener("Skip", OnSkip);
	}	
	
	internal void OnContinuePressed(BKEventParameter a)
	{
		currentTryCount++;
		rescue = true;
        if (continueCost >= ServiceLocator<GameContext>.Instance.wallet.GetAmount(Currencies.CurrencyKind.Coins.ToString()))
        {
            GameMode.Coins -= (continueCost - ServiceLocator<GameContext>.Instance.wallet.GetAmount(Currencies.CurrencyKind.Coins.ToString()));
            bool spentAll = ServiceLocator<GameContext>.Instance.wallet.Spend(Currencies.CurrencyKind.Coins.ToString(), ServiceLocator<GameContext>.Instance.wallet.GetAmount(Currencies.CurrencyKind.Coins.ToString()));
        }
        else
        {
            bool spentCost = ServiceLocator<GameContext>.Instance.wallet.Spend(Currencies.CurrencyKind.Coins.ToString(), continueCost);
        }
        OnFlapsChanged(GameMode.Coins);
        ServiceLocator<GameContext>.Instance.profile.Save();
		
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
		
		FlurryController.SendEventLog("Dry_reviving_x" + currentTryCount);
		
	}
	
	internal void OnContinueTimeout(BKEventParameter a)
	{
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
	}
	
	#endregion
	
	
}
