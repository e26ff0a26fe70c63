/*
 * Drives the playable run. Each frame it scrolls the world, turns scroll speed into distance score
 * and moves the avatar. It also lets the gate, coin and tomb managers spawn and recycle items at
 * the speed of the current obstacle pattern. Collisions, health changes and motion input arrive as
 * events and are handled by the On… methods, which change health, coins and power-ups and trigger
 * sounds and floating text. Once OnZeroHealth marks the avatar Dead, the next UpdateState returns
 * OutState, or 2005 when none is set. EnterState resets the managers and the survival clock;
 * ExitState disables anticheat and moves an avatar still in Game to Waiting.
 */
using UnityEngine;
using Core;

class FitFlapGameplayState : AFitFlapGameState
{
    public FlapMotionAnticheat anticheat;
    public GameObject BonusLifeFT;

    /// <summary>
    /// Prefab for the floating text shown at the life widget on an obstacle hit; EnterState fills
    /// it from slot 2 of the floating-text config.
    /// </summary>
    GameObject BonusLifeFloatingText = null;

	internal override int StateId { get { return 5; } }
	internal override bool IsPlayable { get { return true; } }
	
	
    /// <summary>
    /// Seconds spent in this state since the last EnterState; a death before 15 unlocks the Leeroy
    /// achievement.
    /// </summary>
    float playerSurvivalTime = 0;
    AvatarFlyMotion motion;
	
	#region BK state methods
	
	internal override void EnterState ()
	{

		base.EnterState();

        playerSurvivalTime = 0;
        // The life widget is set to full hitpoints on every entry, revives included.
        PlayPanel.lifeWidget.SetCurrentLifeNumber(ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCharacter(Profile.CharacterIndex).TotalHitpoints, false);
		
		if (_gameMode.previousState != 3)
		{
			if (GameMode.AvatarControl != null)
			{
				GameMode.AvatarControl.ResetZero();
			}
		}
		
		
		// The manager reset runs only when a gates manager exists, and the tombs reset only when a
		// tombs manager exists as well. The coin generator is given the current score before and
		// after its own reset, so coin spacing is computed from the score already reached.
		if (GameMode.GatesManager != null)
		{
			GameMode.CoinsManager.Generator.CurrentScore = GameMode.Score;
			GameMode.GatesManager.ResetZero();
			GameMode.CoinsManager.ResetZero();
			GameMode.CoinsManager.Generator.ResetZero();
			GameMode.CoinsManager.Generator.UpdateCoinScoreInterval(GameMode.Score);
            if (GameMode.TombsManager != null)
            {
                GameMode.TombsManager.ResetZero();
                GameMode.TombsManager.Generator.ResetZero();    
            }

		}
		
		if (GameMode.CameraAnimator != null)
		{
			GameMode.CameraAnimator.PlayGame = true;
		}
		
		
		if (PlayPanel != null)
		{
			PlayPanel.PlayMovingPanel();
		}
		
		motion = GameMode.AvatarControl.Motion;
		
		// Zeroing vertical velocity keeps any earlier vertical speed from carrying into the run.
		if (motion != null)
			motion.VerticalVelocity = 0;
		
		// The anticheat component is switched on only when the data store enables it; ExitState
		// switches it off under the same condition.
		if (ServiceLocator<GameContext>.Instance.dataStore.enableAntiCheat)
		{
			if (anticheat != null)
			{
				anticheat.enabled = true;
			}
		}

        BonusLifeFloatingText = ServiceLocator<GameContext>.Instance.panelManager.manager.uiFloatingTextManager.config.additionalPrefabs[2];
        
        GameMode.NewRecord = false;
	}
	
	internal override int UpdateState ()
	{
		if (GameMode.AvatarControl != null)
		{
			// Death is checked first, so a dead avatar gets no scrolling, spawning or scoring in
			// the frame it leaves.
			if (GameMode.AvatarControl.State == AvatarControl.AvatarState.Dead)
			{
				if(playerSurvivalTime < 15)
					ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.Leeroy);

				if (OutState != null)
				{
					return OutState.StateId;
				}
				else
				{
					return 2005;
				}
				
			}
		}

		GameMode.activityTime += Time.deltaTime;


		if (GameMode.AvatarControl != null)
		{
			if (GameMode.AvatarControl.State == AvatarControl.AvatarState.Game)
			{
                // Every touch that begins this frame casts its own tap, so two fingers landing
                // together give two taps.
                if (Input.touchCount > 0) {
                    for(int i=0;i < Input.touchCount;i++){
                        if(Input.GetTouch(i).phase == TouchPhase.Began) {
                            GameMode.CastTap();
                        }
                    }
                }

                if (motion != null)
                    motion.UpdatePosition();
            }
			
			// Intro scrolls, spawns and scores as Game does, but touch taps and avatar motion run
			// only in Game.
			if (GameMode.AvatarControl.State == AvatarControl.AvatarState.Game ||
			    GameMode.AvatarControl.State == AvatarControl.AvatarState.Intro)
			{
				if (GameMode.GatesManager != null)
				{
					GameMode.GatesManager.TryToAddOrRemoveGates();	
				}
				
				if (GameMode.GatesManager != null)
				{
					if (GameMode.GatesManager.Generator.CurrentPattern != null)
					{
						if (GameMode.AvatarControl != null)
						{
							if (GameMode.AvatarControl.Stats != null)
							{
								if (GameMode.AvatarControl.Stats.Score != null)
								{
									// The pattern is advanced by score, and its obstacle speed is
									// copied to the coins and the parallax so collectibles and
									// background move together with the obstacles.
									GameMode.GatesManager.Generator.CurrentPattern.UpdatePattern(GameMode.Score);
									
									if (GameMode.CoinsManager != null)
									{
										GameMode.CoinsManager.ObstacleSpeed = GameMode.GatesManager.Generator.CurrentPattern.ObstaclesSpeed;
										if (GameMode.UIParallax != null)
										{
											GameMode.UIParallax.ScrollingSpeed.x = GameMode.GatesManager.Generator.CurrentPattern.ObstaclesSpeed;
										}
									}
								}
							}
						}
					}
				}
				
				
				// Update parallax speed
				
				if (GameMode.UIParallax != null)
				{
					GameMode.UIParallax.MoveParallax();
					// Score is distance travelled: at a scrolling speed of -6 and a frame of 0.02
					// s it grows by 0.12. Abs makes the sign of the scroll direction irrelevant.
					GameMode.Score += Mathf.Abs(GameMode.UIParallax.ScrollingSpeed.x) * Time.deltaTime;
					OnDistanceChanged(GameMode.Score);
					// The time cycle gets the distance beyond the character's initial score, never
					// less than 0.
					GameMode.timeCycle.SetDistance(Mathf.Clamp(GameMode.Score - Character.initialScore, 0f, float.MaxValue));
				}
				// Update coin intervals
				GameMode.CoinsManager.Generator.UpdateCoinScoreInterval(GameMode.Score);
                		
				GameMode.CoinsManager.AddAndRemoveCoins();
				GameMode.CoinsManager.MoveCollectibles();
				PlayPanel.UpdateCheatingPanel();
			}
		}
		
		if (GameMode.CameraAnimator != null)
		{
			GameMode.CameraAnimator.AnimateCamera();
		}
		
		// Tombs are updated on every frame that is not a death frame, whatever the avatar state,
		// and use the signed scrolling speed.
		if (GameMode.TombsManager != null)
		{
			GameMode.TombsManager.CurrentScore = GameMode.Score;
			GameMode.TombsManager.TryToAddOrRemoveTombs();	
			GameMode.TombsManager.TombsVelocity = GameMode.UIParallax.ScrollingSpeed.x;
		}
		
		playerSurvivalTime += Time.deltaTime;
		return base.UpdateState ();
	}
	
	internal override void ExitState ()
	{
		
		base.ExitState ();


        // The coin achievement is checked once, on leaving, against the coins held at that moment.
        if (GameMode.Coins > 500)
        {
            ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.CollectCoinAmount);
        }

		if (GameMode.CameraAnimator != null)
		{
			GameMode.CameraAnimator.PlayGame = false;
		}
		
		if (GameMode.AvatarControl != null)
		{
			// Only an avatar still in Game is moved to Waiting; Dead and other states are kept.
			if (GameMode.AvatarControl.State == AvatarControl.AvatarState.Game)
				GameMode.AvatarControl.State = AvatarControl.AvatarState.Waiting;
		}
		
		if (ServiceLocator<GameContext>.Instance.dataStore.enableAntiCheat)
		{
			if(anticheat != null)
			{
				anticheat.enabled = false;
			}
		}
	}
	
	#endregion
	
	
	
	
	#region BK event methods
	
	protected override void RegisterForEvents()
	{
		// Each subscription here has a matching unsubscribe below; the two lists must be kept in
		// step.
		base.RegisterForEvents();
		
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("HealthChanged", OnHealthChanged);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("CollisionWithObstacle", OnObstacleCollision);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("CollisionWithCollectible", OnCollectibleCollision);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ZeroHealth", OnZeroHealth);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("CoinOutOfBounds", OnCoinOutOfBounds);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("AddGate", OnAddGate);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ChangeVerticalPosition", OnChangeVerticalPosition);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ChangeVerticalSpeed", OnChangeVerticalSpeed);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("Cheat", OnCheat);

        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("CastTap", OnCastTap);
	}
	
	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("HealthChanged", OnHealthChanged);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("CollisionWithObstacle", OnObstacleCollision);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("CollisionWithCollectible", OnCollectibleCollision);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ZeroHealth", OnZeroHealth);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("CoinOutOfBounds", OnCoinOutOfBounds);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("AddGate", OnAddGate);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ChangeVerticalPosition", OnChangeVerticalPosition);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ChangeVerticalSpeed", OnChangeVerticalSpeed);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("Cheat", OnCheat);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("CastTap", OnCastTap);
	}
	
	internal void OnCastTap(BKEventParameter a)
	{
        GameMode.CastTap();
	}
	
	internal void OnHealthChanged(BKEventParameter a)
	{
        // The event carries health as a fraction in text; "0.5" with 4 total hitpoints shows 2
        // lives.
        PlayPanel.lifeWidget.SetCurrentLifeNumber(Mathf.RoundToInt(float.Parse(a.stringParameter) * ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCharacter(Profile.CharacterIndex).TotalHitpoints), true);
	}
	
	internal void OnObstacleCollision(BKEventParameter a)
	{
		Obstacle obstacle = (Obstacle)a.sender;
		if (obstacle != null)
		{
			// Hits during any invincibility are ignored entirely. Otherwise invincibility starts
			// before damage is applied, so overlapping obstacles cost only one life.
			if (GameMode.AvatarControl.InvincibleState == AvatarControl.eInvincibility.None)
			{
                GameMode.BecomeInvincible();
				
				GameMode.AvatarControl.HitOnInvincible();
				
                // Each hit removes one life's share of health: with LifeNumber 4 that is 0.25, so
                // four hits empty it.
                GameMode.AvatarControl.Stats.Health -= (1.0f / GameMode.AvatarControl.LifeNumber);
				
				Vector3 hudPosition = PlayPanel.lifeWidget.CurrentLifePosition;
                int id = ServiceLocator<GameContext>.Instance.panelManager.manager.uiFloatingTextManager.AddFloatingText(string.Empty, hudPosition, BonusLifeFloatingText);
				ServiceLocator<GameContext>.Instance.panelManager.manager.uiFloatingTextManager.GetTextWithID(id).transform.position = hudPosition;
				
				if (GameMode.AvatarControl.Animator != null)
				{
					GameMode.AvatarControl.Animator.Collide();
				}
                if (ServiceLocator<GameContext>.Instance.dataStore.enableAntiCheat)
                {
                    ServiceLocator<GameContext>.Instance.anticheat.Crash();
                }
							
				if (GameMode.AvatarControl != null)
				{
					if (GameMode.AvatarControl.SoundAnimator != null)
					{
						// Collision achievements and hit sounds need a sound animator and fire
						// only for wood or rock; other matters get neither.
						if (obstacle.Matter == Obstacle.EMatter.Wood)
                        {
							ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.WoodCollision, 1);
							GameMode.AvatarControl.SoundAnimator.HitWood();
						}
						else if (obstacle.Matter == Obstacle.EMatter.Rock)
                        {
							ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.RockCollision, 1);
							GameMode.AvatarControl.SoundAnimator.HitRock();
						}
					}
				}
			}
		}
	}
	
	internal void OnCollectibleCollision(BKEventParameter a)
	{
		ACollectibles collectible = (ACollectibles)a.sender;
		if (collectible != null)
		{
			switch(collectible.Type)
			{
			case CollectibleType.Coin:
				GameMode.Coins += (collectible as Coins).value;
                GameMode.AvatarControl.Animator.CollideWithCoin();
				// The coin sound is skipped during the intro, while the coin value and animation
				// still apply.
				if (GameMode.AvatarControl.State != AvatarControl.AvatarState.Intro)
                {
					GameMode.AvatarControl.SoundAnimator.CollectCoin();
                }
				
				OnFlapsChanged(GameMode.Coins);
				break;

			case CollectibleType.MoneyBag:
			case CollectibleType.MoneyBagBig:
			case CollectibleType.MoneyBagMonster:
				// All three money-bag kinds add their value, count toward the bags achievement and
				// show a "+value" floating score.
				GameMode.Coins += (collectible as AMoneyBag).value;
				
				OnFlapsChanged(GameMode.Coins);
				
				ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.CollectCoinsBags, 1);
				GameMode.AvatarControl.Animator.CollideWithCoin();
				GameMode.AvatarControl.SoundAnimator.CollectMoneyBag();
				
				OnFlapsChanged(GameMode.Coins);
				
				ShowFloatingScore((collectible as AMoneyBag).value);
				break;
				
			case CollectibleType.Bottle:
				Bottle bottle = collectible as Bottle;
				Vector3 hudPosition = PlayPanel.lifeWidget.CurrentLifePosition;
                int id = ServiceLocator<GameContext>.Instance.panelManager.manager.uiFloatingTextManager.AddFloatingText(string.Empty, hudPosition, BonusLifeFT);
				
				ServiceLocator<GameContext>.Instance.panelManager.manager.uiFloatingTextManager.GetTextWithID(id).transform.position = hudPosition;
                // Health rises by the bottle's lives over LifeNumber: a bottle worth 1 with
                // LifeNumber 4 adds 0.25. The session stats tally lives restored.
                GameMode.AvatarControl.Stats.Health += ( (float)bottle.life / GameMode.AvatarControl.LifeNumber);
				GameMode.sessionStats.bonusRestored += bottle.life;
				
				
				GameMode.AvatarControl.SoundAnimator.CollectWaterBottle();
				break;

			case CollectibleType.Boost:
			case CollectibleType.Boostx2:
				// Boost and magnet take their parameters from the collectible itself.
				GameMode.AvatarControl.boost.Activate((collectible as ABoost).distance, (collectible as ABoost).speed);
				break;

			case CollectibleType.Magnet:
				GameMode.AvatarControl.magnet.Activate((collectible as Magnet).duration,(collectible as Magnet).range);
				break;
			}
			// Every collectible, handled by a case or not, goes back to the coins manager after
			// the switch.
			GameMode.CoinsManager.RecycleCollectible(collectible);
		}
	}

	internal void OnZeroHealth(BKEventParameter a)
	{
        // Setting Dead here is what UpdateState checks on the next frame to leave the state.
        // Obstacles are removed gradually, while coins and tombs are reset at once.
        GameMode.AvatarControl.InvincibleState = AvatarControl.eInvincibility.None;
		GameMode.AvatarControl.State = AvatarControl.AvatarState.Dead;
        GameMode.AvatarControl.Animator.Lose();
        if (GameMode.GatesManager != null)
        {
            GameMode.GatesManager.SlowlyRemoveObstacles();
        }
		
		if (GameMode.CoinsManager != null)
		{
			GameMode.CoinsManager.ResetZero();
		}
		
		if (GameMode.TombsManager != null)
		{
			GameMode.TombsManager.ResetZero();
		}
	}
	
	internal void OnCoinOutOfBounds(BKEventParameter a)
	{
	}
	
	internal void OnAddGate(BKEventParameter a)
	{
		Gate gate = (Gate)a.sender;
		// The distance arrives as text and is parsed before coins are placed relative to the gate.
		float distance = float.Parse(a.stringParameter);

		GameMode.CoinsManager.TryToAddCoins(gate, distance);
	}
	
	internal void OnChangeVerticalPosition(BKEventParameter a)
	{
		float value = float.Parse(a.stringParameter);
		bool lowFlap = false;
		GameMode.AvatarControl.Animator.ChangeYHeight(value, out lowFlap);
		
		// The animator reports through lowFlap whether this height counts as a low flap, which
		// plays the run sound.
		if (lowFlap == true)
		{
			if (GameMode.AvatarControl != null)
			{
				if (GameMode.AvatarControl.SoundAnimator != null)
				{
					GameMode.AvatarControl.SoundAnimator.Run();
				}
			}
		}
	}
	
	internal void OnChangeVerticalSpeed(BKEventParameter a)
	{
		float value = float.Parse(a.stringParameter);
		bool glided = false;
		bool flapped = false;
		
		GameMode.AvatarControl.Animator.ChangeVerticalSpeed(value, out flapped, out glided);
		
		// Flapped takes precedence over glided, so at most one of the two sounds plays per event.
		if (flapped == true)
		{
			if (GameMode.AvatarControl != null)
			{
				if (GameMode.AvatarControl.SoundAnimator != null)
				{
					GameMode.AvatarControl.SoundAnimator.Flap();
				}
			}
		}
		else if (glided == true)
		{
			if (GameMode.AvatarControl != null)
			{
				if (GameMode.AvatarControl.SoundAnimator != null)
				{
					GameMode.AvatarControl.SoundAnimator.Glide();
				}
			}
		}
		
	}
	
	internal void OnCheat(BKEventParameter a)
	{
		// Shows the cheating panel and plays the cheating sound when the sound animator exists.
		PlayPanel.ShowCheatingPanel();
		
		if (GameMode.AvatarControl != null)
		{
			if (GameMode.AvatarControl.SoundAnimator != null)
			{
				GameMode.AvatarControl.SoundAnimator.Cheating();
			}
		}
	}
	
	
	
	internal void ShowFloatingScore(int value)
	{
        // Shows "+value" at the flaps locator using prefab slot 3, placed through the game camera.
        Vector3 position = CommonPanel.flapsFtLocator.position;

        GameObject coinsFTPrefab = ServiceLocator<GameContext>.Instance.panelManager.manager.uiFloatingTextManager.config.additionalPrefabs[3];
        Camera cam = ServiceLocator<GameContext>.Instance.panelManager.gameCamera;

        ServiceLocator<GameContext>.Instance.panelManager.manager.uiFloatingTextManager.AddFloatingText("+" + value.ToString(), position, coinsFTPrefab, cam);
		
	}
	
	#endregion
}
