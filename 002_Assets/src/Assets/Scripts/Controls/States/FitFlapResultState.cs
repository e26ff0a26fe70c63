/*
 * Runs the end-of-run result screen. On entry it reads whether the no-ads asset is unlocked,
 * fetches the result panel, resets it and fills its photo slots, then computes, stores and shows
 * the run's score, coins and weight loss and picks today's share reward. UpdateState hides the
 * bottom panel once weightResultDuration seconds have passed. After Replay sets replayRequested,
 * UpdateState returns the id of the next state. The remaining handlers answer subscribed events
 * for doubling rewards, choosing and sharing photos, replaying and real-money purchases. For
 * purchases, a loading popup and a 20-second timeout coroutine are held in fields so that later
 * events can close them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;

/// <summary>
/// 	FitFlap result State
/// </summary>
internal partial class FitFlapResultState : AFitFlapGameState
{
	/// <summary>
	/// 	Duration of the result phase.
	/// </summary>
	/// <description>
	/// 	Duration of the time the player should pass on the result phase.
	/// </description>
	public float weightResultDuration = 5.0f;
	
	/// <summary>
	/// 	Number of flaps earned after sharing a photo 
	/// </summary>
	/// <description>
	/// 	Number of flaps earned after sharing a photo 
	/// </description>
	public int nbFacebookShareFlaps = 100;

	/// <summary>
	/// 	Number of flaps earned after sharing a photo for the first time of the day
	/// </summary>
	/// <description>
	/// 	Number of flaps earned after sharing a photo 
	/// </description>
	public int nbBonusFacebookShareFlaps = 2000;
	
	/// <summary>
	/// 	Chance to display videos ads, 1 = 100% of the time, 0 = 0% of the time
	/// </summary>
	/// <description>
	/// 	Chance to display videos ads, 1 = 100% of the time, 0 = 0% of the time
	/// </description>
	[Range(0.0f, 1.0f)]
	public float AdsChance = 0.90f;
	
	internal string homepageUrl = "http://www.studio.example/";

	/// <summary>
	/// Result panel looked up in EnterState; every handler below uses it and expects EnterState to
	/// have set it.
	/// </summary>
	private GameResultPanel m_oGameResultPanel;
	/// <summary>
	/// Index of the photo last chosen through the SelectPhoto event. It is not reset on entry, so
	/// it keeps its last value (0 before any selection).
	/// </summary>
	private int selectedPhoto;
	/// <summary>
	/// Set once the result delay has elapsed, so HideBottomPanel runs a single time per entry;
	/// cleared in EnterState.
	/// </summary>
	protected bool resultShown;
	protected bool adsPending;
	protected Texture2D avatarTexture;
	/// <summary>
	/// Chosen in EnterState: true when at least one whole day has passed since the profile's last
	/// share bonus. It decides which reward OnPostPhotoSucceeded pays and whether a new bonus date
	/// is stored.
	/// </summary>
	private bool shareBonusDue;
    /// <summary>
    /// Starts true; OnHelpUsExpires uses it to choose between Replay and ExitToMenu.
    /// </summary>
    private bool mb_HelpUsForABonus = true;
	/// <summary>
	/// Set by Replay and read by UpdateState, which then returns a new state id. It is cleared on
	/// entry so a fresh result screen does not leave at once.
	/// </summary>
	private bool replayRequested;

	/// <summary>
	/// True when the store reports the "noads" asset unlocked, read on entry. In flap mode it
	/// doubles coins and real calories in HandleScore and turns on the panel's doubled markers.
	/// </summary>
	private bool bitoNoAds;
	/// <summary>
	/// 	Reference to the network loading popup.
	/// </summary>
	private MenuLoadingPopup oNetworkLoadingPopup = null;
	
	private MenuLoadingPopup oNetworkLoadingPopup2 = null;
	
	/// <summary>
	/// Handle of the running BuyTimeOut coroutine, or null, kept so StopLoadingPopUp can stop it
	/// when the store answers.
	/// </summary>
	private Coroutine coroutineTimeOut = null;
	
	/// <summary>
	/// Id 8 identifies this state to the state machine, which switches on the ids returned by
	/// UpdateState.
	/// </summary>
	internal override int StateId {
		get {
			return 8;
		}
	}
    public Texture2D pictureFB;
    
	/// <summary>
	/// 	Enter the level
	/// </summary>
	internal override void EnterState() {
		base.EnterState ();

		oNetworkLoadingPopup2 = null;
		oNetworkLoadingPopup = null;
		
		// Must be read before PreparePanel and PopulateView, since both branch on it.
		bitoNoAds = ServiceLocator<GameContext>.Instance.StoreDatasManager.IsAssetUnlocked("noads");
		adsPending = false;
		resultShown = false;
		replayRequested = false;
		
		m_oGameResultPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("GameResultPanel") as GameResultPanel;
		
		PreparePanel();
		
		PopulateView();
		
		// Counts whole days: Subtract gives a TimeSpan whose Days part truncates. A share 23 hours
		// ago gives 0 and the normal reward; 25 hours gives 1 and the bonus.
		DateTime aLastDate = ServiceLocator<GameContext>.Instance.Profiles.GetValue().lastShareBonusDate;
		if (DateTime.Now.Subtract(aLastDate).Days >= 1)
		{
			shareBonusDue = true;
			// Shows the amount the share would pay; OnPostPhotoSucceeded reads the same flag when
			// paying it.
			m_oGameResultPanel.SetFacebookFlaps(nbBonusFacebookShareFlaps);
		}
		else
		{
			shareBonusDue = false;
			m_oGameResultPanel.SetFacebookFlaps(nbFacebookShareFlaps);
		}
	}
	
	/// <summary>
	/// Puts the panel in its start layout: bottom and photo panels shown, invite button hidden. The
	/// play-again button is animated in every case except flap mode with no-ads unlocked, where it
	/// is shown plainly.
	/// </summary>
	protected void PreparePanel() {
		// Reset the panel in case it was already initialized.
		m_oGameResultPanel.ResetResults();
		
		m_oGameResultPanel.ShowBottomPanel();
		m_oGameResultPanel.ShowPhotoPanel();
		m_oGameResultPanel.HideInviteFriendButton();
        
		if (!ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus || !bitoNoAds) {
			m_oGameResultPanel.ShowPlayAgainButtonAnimated();
		} else {
			m_oGameResultPanel.ShowPlayAgainButton();
		}
	}
	
	/// <summary>
	/// Computes and saves the score first, then fills photo slots 0 to 2 and clears the selection.
	/// In flap mode, slots 0 and 1 take up to the first two pictures from the social controller and
	/// slot 2 takes the character avatar. Otherwise the slots take the avatar and two fixed
	/// resource pictures.
	/// </summary>
	protected void PopulateView() {
		int aiImageIdx = 0;
		
		HandleScore();
		HandleScores();
		
		Texture2D aResourceImage = null;

		if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus) {
			// Iterate on facebook pics.
			foreach(Texture2D aImage in ServiceLocator<GameContext>.Instance.FacebookController.GetPictures()) {
				m_oGameResultPanel.SetPhotoTexture(aImage, aiImageIdx);
				
				aiImageIdx++;
				// Stops after two pictures so slot 2 is left for the avatar. With fewer pictures,
				// the lower slots left over are not set here.
				if(aiImageIdx >= 2) break;
			}

			// The resource name is built from the current character's name. Resources.Load returns
			// null when no asset has that name, and the as cast also gives null for a non-texture
			// asset.
			aResourceImage = Resources.Load("Animal_Avatar_" + ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter().name) as Texture2D;
			m_oGameResultPanel.SetPhotoTexture(aResourceImage, 2);
        } else {
			// Load a picture of the player.
			aResourceImage = Resources.Load("Animal_Avatar_" + ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter().name) as Texture2D;
			m_oGameResultPanel.SetPhotoTexture(aResourceImage, 0);
			
			aResourceImage = Resources.Load("PicFitflap") as Texture2D;
			m_oGameResultPanel.SetPhotoTexture(aResourceImage, 1);
			
			aResourceImage = Resources.Load("PicFitflap2") as Texture2D;
			m_oGameResultPanel.SetPhotoTexture(aResourceImage, 2);
		}
		
		// -1 leaves no photo selected until a SelectPhoto event arrives.
		m_oGameResultPanel.SelectPhoto(-1);
	}
	
	/// <summary>
	/// 	Leave this state.
	/// </summary>
	internal override void ExitState() {
		base.ExitState();
		
		ServiceLocator<GameContext>.Instance.FacebookController.StopAllRegisteredStreams();
	}
	
	/// <summary>
	/// 	Update this instance.
	/// </summary>
	internal override int UpdateState()
	{
		// _timeElapsedSinceEnter is kept by the base state. With the default 5, the bottom panel
		// hides on the first update after 5 seconds.
		if (_timeElapsedSinceEnter > weightResultDuration)
		{
			if (!resultShown)
			{
				resultShown = true;
				m_oGameResultPanel.HideBottomPanel();
			}
		}
		
		if (replayRequested)
		{
			// In flap mode, when the play-again button's canBuy is false, this returns id 2; every
			// other replay returns id 3.
			if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus &&
				!m_oGameResultPanel.playAgainButton.canBuy)
			{
				return 2;
			}
			
			return 3;
		}
		return base.UpdateState();
	}
	
	/// <summary>
	/// 	Register controller events.
	/// </summary>
	protected override void RegisterForEvents()
	{
		// Each subscription here has a matching Unsubscribe in UnregisterForEvents, so adding a
		// handler means adding it in both. PackageBought reaches two handlers: one fires
		// WeightUpdated, the other closes the loading popup.
		base.RegisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.PlayAgain, OnPlayAgain);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("SelectPhoto", OnSelectPhoto);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("InviteFriendFB", OnInviteFriendFB);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("SharePhotoFB", OnShareClick);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("PhotoSharingConfirm", OnPhotoSharingConfirm);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("PhotoSharingDeny", OnPhotoSharingDeny);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("FacebookDualPressed", OnFacebookDualPressed);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("HelpUsExpires", OnHelpUsExpires);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("Timeout", OnTimeout);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("DoubleFlaps", OnDoubleFlaps);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("DoubleLooseWeight", OnDoubleLooseWeight);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("BuyWithRealMoney", OnBuyWithRealMoney);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe(NativeEvents.NativeEventType.PackageBought.ToString(), OnPackageBought);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe(NativeEvents.NativeEventType.PackageBought.ToString(), StopLoadingPopUp);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe(NativeEvents.NativeEventType.NativePopupHidden.ToString(), StopLoadingPopUp);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("RestorePurchase", OnRestorePurchase);
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe("NoNetwork", OnNoNetwork);
	}
	
	/// <summary>
	/// 	Unregister controller events;
	/// </summary>
	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.PlayAgain, OnPlayAgain);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("SelectPhoto", OnSelectPhoto);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("InviteFriendFB", OnInviteFriendFB);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("SharePhotoFB", OnShareClick);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("PhotoSharingConfirm", OnPhotoSharingConfirm);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("PhotoSharingDeny", OnPhotoSharingDeny);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("FacebookDualPressed", OnFacebookDualPressed);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("HelpUsExpires", OnHelpUsExpires);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("Timeout", OnTimeout);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("DoubleFlaps", OnDoubleFlaps);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("DoubleLooseWeight", OnDoubleLooseWeight);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("BuyWithRealMoney", OnBuyWithRealMoney);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(NativeEvents.NativeEventType.PackageBought.ToString(), OnPackageBought);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(NativeEvents.NativeEventType.PackageBought.ToString(), StopLoadingPopUp);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(NativeEvents.NativeEventType.NativePopupHidden.ToString(), StopLoadingPopUp);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("RestorePurchase", OnRestorePurchase);
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("NoNetwork", OnNoNetwork);
	}
	
	/// <summary>
	/// Adds the run's coins a second time to the Coins currency, then turns on the doubled marker
	/// and passes the run's coins and twice that to the panel. For example, 40 coins adds another
	/// 40 and shows 40 and 80.
	/// </summary>
	internal void OnDoubleFlaps(BKEventParameter bkEvent)
	{
		ServiceLocator<GameContext>.Instance.StoreDatasManager.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), GameMode.Coins);
		
		m_oGameResultPanel.SetFlapsDoubleActive(true);
		
		m_oGameResultPanel.ShowFlapsReward(GameMode.Coins, GameMode.Coins * 2, false);
	}
	
	/// <summary>
	/// Applies the run's real calories a second time as weight loss, at 1000 calories per weight
	/// unit. The new weight is turned into a ratio and written both to the profile's best weight
	/// for this character and to the character itself.
	/// </summary>
	internal void OnDoubleLooseWeight(BKEventParameter bkEvent)
	{
		CharacterData aCharacterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter();
		// Caps the loss at what is left above minWeight. With CurrentWeight 70.5, minWeight 70 and
		// 800 calories, 0.5 < 0.8, so CaloriesReal becomes 500.
		if (aCharacterData.CurrentWeight - aCharacterData.minWeight < GameMode.HandicapScore.CaloriesReal / 1000.0f)
		{
			GameMode.HandicapScore.CaloriesReal = (int)((aCharacterData.CurrentWeight - aCharacterData.minWeight) * 1000.0f);
		}
		
		float aNewWeightRatio = aCharacterData.WeightToRatio(aCharacterData.CurrentWeight - GameMode.HandicapScore.CaloriesReal / 1000.0f);
		ServiceLocator<GameContext>.Instance.Profiles.GetValue().allFitFlapBestWeights[Profile.CharacterIndex].bestWeight = aNewWeightRatio;
		aCharacterData.Tier = aCharacterData.CurrentBoost;
		aCharacterData.WeightRatio = aNewWeightRatio;
		
		m_oGameResultPanel.SetWeightDoubleActive(true);
		
		m_oGameResultPanel.ShowWeightLoss(GameMode.HandicapScore.CaloriesReal, GameMode.HandicapScore.CaloriesReal * 2);
	}
	
	internal override void OnGameReady()
	{
	}
	
	internal void OnHelpUsExpires(BKEventParameter aEventParameter)
	{
        if (mb_HelpUsForABonus)
        {
            Replay();
        }
        else
        {
            ExitToMenu();
        }
	}
	
	internal void OnPlayAgain(BKEventParameter aEventParameter)
	{
		Replay();
	}
	
	/// <summary>
	/// Revives the avatar if one exists, stops the registered streams, resets the common panel and
	/// sets replayRequested. The state change itself happens on the next UpdateState. It also logs
	/// an event named "replay_" plus the character name.
	/// </summary>
	internal void Replay()
	{
		if (GameMode.AvatarControl != null && GameMode.AvatarControl.Animator != null)
		{
            GameMode.AvatarControl.Animator.Revive();
		}
		
		ServiceLocator<GameContext>.Instance.FacebookController.StopAllRegisteredStreams();
		
		CommonPanel.Reset();
		replayRequested = true;
		
		FlurryController.LogDryEvent("replay_" + ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCharacterName());
	}
	
	internal void OnTimeout(BKEventParameter aEventParameter)
	{
		m_oGameResultPanel.ShowPlayAgainButtonAnimated();
	}
	
	/// <summary>
	/// The event string is parsed as an int; Int32.Parse throws FormatException on a non-numeric
	/// string, so senders pass a digit string such as "1".
	/// </summary>
	internal void OnSelectPhoto(BKEventParameter aEventParameter)
	{
		selectedPhoto = Int32.Parse(aEventParameter.stringParameter);
		m_oGameResultPanel.SelectPhoto(selectedPhoto);
	}
	internal void ShowHelpUsPopup()
	{
		m_oGameResultPanel.SelectPhoto(selectedPhoto);

        if (!ServiceLocator<GameContext>.Instance.Connectivity.HasNetwork)
        {
            MenuHelpUsPopup.Show();
        }
	}
	
	internal override void OnHomePressed(BKEventParameter aEventParameter)
	{
		base.OnHomePressed(aEventParameter);
	}
	
	internal void OnFacebookDualPressed(BKEventParameter aEventParameter)
    {
    }
    private void HandleonFBPictureDownloadSucceeded(Texture image, string id)
    {
    }
    internal void OnShareClick(BKEventParameter args)
    {
    }
	internal void OnInviteFriendFB(BKEventParameter a_args)
	{
	}
	
	internal void OnPhotoSharingConfirm(BKEventParameter a_args)
	{
	}
	
	internal void OnFacebookError(Prime31.P31Error e)
	{
	}
	
	internal void HelpUsExpiredClosed()
	{
	}
	
	internal void OnPhotoSharingDeny(BKEventParameter a_args)
	{
		ServiceLocator<GameContext>.Instance.panelManager.HidePanel("GamePhotoSharingPopup");
		m_oGameResultPanel.EnablePhotoSharing();
		m_oGameResultPanel.playAgainButton.enabled = true;
	}
	
	/// <summary>
	/// Closes the loading and sharing popups and grants no reward.
	/// </summary>
	private void OnPostPhotoFailed()
	{
		ServiceLocator<GameContext>.Instance.panelManager.HidePanel("MenuLoadingPopup");
		ServiceLocator<GameContext>.Instance.panelManager.HidePanel("GamePhotoSharingPopup");
	}
	
	/// <summary>
	/// Pays the share reward chosen by shareBonusDue. With the bonus due, it shows
	/// nbBonusFacebookShareFlaps (2000 by default) added to the run's coins, stamps the current
	/// time as the last bonus date and adds those coins. Otherwise it adds nbFacebookShareFlaps
	/// (100 by default). Profiles.Save runs after both branches so the new date is stored.
	/// </summary>
	private void OnPostPhotoSucceeded()
	{
		m_oGameResultPanel.HideFlapsRewardFX();
		ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.ShareFacebookPhoto);
		ServiceLocator<GameContext>.Instance.panelManager.HidePanel("MenuLoadingPopup");
		ServiceLocator<GameContext>.Instance.panelManager.HidePanel("GamePhotoSharingPopup");
		
		if (shareBonusDue)
		{
			m_oGameResultPanel.ShowFlapsReward(nbBonusFacebookShareFlaps, GameMode.Coins + nbBonusFacebookShareFlaps, true);
			ServiceLocator<GameContext>.Instance.Profiles.GetValue().lastShareBonusDate = DateTime.Now;
			ServiceLocator<GameContext>.Instance.StoreDatasManager.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), nbBonusFacebookShareFlaps);
		}
		else
		{
			m_oGameResultPanel.ShowFlapsReward(nbFacebookShareFlaps, GameMode.Coins + nbFacebookShareFlaps, true);
			ServiceLocator<GameContext>.Instance.StoreDatasManager.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), nbFacebookShareFlaps);
		}
		
        ServiceLocator<GameContext>.Instance.Profiles.Save();
	}
	
	/// <summary>
	/// 	Calculates player's score
	/// </summary>
	/// <description>
	/// 		Calculates player's score.
	/// </description>
	private bool HandleScore()
	{
		// Builds the run's score record and applies its weight loss to the character and profile,
		// unlocks the daily score achievement, adds the coins, saves everything and fills the
		// result panel. It returns whether the leaderboard reported a new best.
		FitFlapScoreData newScore = new FitFlapScoreData();
		
		// With no-ads unlocked in flap mode, the coins are doubled in GameMode itself. The score
		// record, the currency added and later reward displays all see the doubled value.
		if (bitoNoAds)
		{
			if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
			{
				GameMode.Coins *= 2;
			}
		}
		
		newScore.Coins = GameMode.Coins;
		newScore.mDistance = GameMode.Score;
		newScore.LifeIndex = Profile.CharacterIndex;
		newScore.profileIndex = Profile.ProfileIndex;
		
		PlayerProfile aProfile = ServiceLocator<GameContext>.Instance.Profiles.GetValue();
		CharacterData aCharacterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter ();
		
		// Taken before any weight change: false when the character already sits at minWeight. In
		// that case the panel shows 0 weight lost.
		bool abCanLoseWeight = aCharacterData.minWeight != aCharacterData.CurrentWeight;
		
		GameMode.HandicapScore.OverallCalories = GameMode.CaloriesEarned;
		// Flaps are calories times calToFlapsMultiplier, rounded down: 123 calories at 0.5 gives
		// 61.
		GameMode.HandicapScore.OverallFlaps = Mathf.FloorToInt(GameMode.HandicapScore.OverallCalories * GameMode.calToFlapsMultiplier); 
		
		GameMode.HandicapScore.CaloriesReal = GameMode.HandicapScore.OverallCalories;
		
		if (bitoNoAds)
		{
			if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
			{
				// Doubled after OverallFlaps was taken, so the doubling changes the weight loss
				// but not the flaps figure.
				GameMode.HandicapScore.CaloriesReal *= 2;
			}
		}
		
		// Same cap as in OnDoubleLooseWeight: CurrentWeight 80.5 and minWeight 80 allow 0.5, so
		// 800 calories become 500.
		if (aCharacterData.CurrentWeight - aCharacterData.minWeight < GameMode.HandicapScore.CaloriesReal / 1000.0f)
		{
			GameMode.HandicapScore.CaloriesReal = (int)((aCharacterData.CurrentWeight - aCharacterData.minWeight) * 1000.0f);
		}
		
		GameMode.HandicapScore.currentCalToFlapMultiplier = GameMode.calToFlapsMultiplier;
		
		// The ratio is written to the profile slot for the character and to the character, so both
		// hold it before the saves below.
		float aNewWeightRatio = aCharacterData.WeightToRatio(aCharacterData.CurrentWeight - GameMode.HandicapScore.CaloriesReal / 1000.0f);
		aProfile.allFitFlapBestWeights[aProfile.CharacterIndex].bestWeight = aNewWeightRatio;
		aCharacterData.Tier = aCharacterData.CurrentBoost;
		aCharacterData.WeightRatio = aNewWeightRatio;
		
		// The run counts for today when its distance exceeds CurrentBoost by more than
		// distanceToValidateTodayGame. Only in flap mode does that move the achieved time forward
		// to now.
		bool abTodayGameValidated = newScore.mDistance - aCharacterData.CurrentBoost > GameMode.distanceToValidateTodayGame;
		
		if (abTodayGameValidated) 
		{
			if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
			{
				if (System.DateTime.Now > aProfile.allFitFlapBestWeights[aProfile.CharacterIndex].achievedLocalTime)
					aProfile.allFitFlapBestWeights[aProfile.CharacterIndex].achievedLocalTime = System.DateTime.Now;
			}
		}
		
		// The daily score achievement unlocks once while hasLoggedCaloriesToday is false. In flap
		// mode this needs camera input; otherwise any run qualifies. The distance is passed as the
		// value.
		if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus) { 
			if (ServiceLocator<GameContext>.Instance.ModeInfo.inputMethod == CameraMode.Camera &&
				!GameMode.hasLoggedCaloriesToday) {
				
				GameMode.hasLoggedCaloriesToday = true;
				ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.FlapScoreAchievement, newScore.mDistance);
			}
		} else {
			if (!GameMode.hasLoggedCaloriesToday) {
				GameMode.hasLoggedCaloriesToday= true;
				ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.TouchScoreAchievement, newScore.mDistance);
			}
		}
		// Save the character and update the leaderboard with the new score.
		ServiceLocator<GameContext>.Instance.PlayerCharacter.SaveCurrentCharacter();
		// SaveScore's result sets isBestWeight. Only a best result is kept as GameMode.newScore,
		// while newScoreHistory always takes this run.
		GameMode.HandicapScore.isBestWeight = ServiceLocator<GameContext>.Instance.LeaderBoardStorage.SaveScore(_gameMode.GameModeId, string.Empty, ServiceLocator<GameContext>.Instance.Profiles.CurrentProfileIdx, newScore);
		ServiceLocator<GameContext>.Instance.StoreDatasManager.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), newScore.Coins);

        if (GameMode.HandicapScore.isBestWeight)
        {
            GameMode.newScore = newScore;
        }
		// Saved after the currency and best-weight changes so both stores include this run.
		ServiceLocator<GameContext>.Instance.Profiles.Save();
		ServiceLocator<GameContext>.Instance.LeaderBoardStorage.Save();
		GameMode.newScoreHistory = newScore;
		
		// Fill up the score text with the proper format and assigns
		// what is to be assigned.
		m_oGameResultPanel.ShowResults(Mathf.FloorToInt(newScore.mDistance),	// Distance
							GameMode.HandicapScore.isBestWeight,	// Best Weight
							newScore.Coins, 					// Player's Coins
							abCanLoseWeight ? GameMode.HandicapScore.CaloriesReal : 0	// Gained Weight
						);
		
		// The widget gets the tier, boost and maximum boost with bonus, plus the same capped
		// weight figure that ShowResults received.
		m_oGameResultPanel.weightWidget.SetWeights(aCharacterData.Tier, aCharacterData.CurrentBoost, aCharacterData.MaxBoostWithBonus,
						abCanLoseWeight ? GameMode.HandicapScore.CaloriesReal : 0,
		                    ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter().gameSpriteName);
		
		// The doubled markers start on only in flap mode with no-ads unlocked, matching the
		// doubling applied above. Outside flap mode, sharing options are also hidden.
		if(ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus) {
			if (bitoNoAds)
			{
				m_oGameResultPanel.SetWeightDoubleActive(true);
				m_oGameResultPanel.SetFlapsDoubleActive(true);
			}
			else
			{
				m_oGameResultPanel.SetWeightDoubleActive(false);
				m_oGameResultPanel.SetFlapsDoubleActive(false);
			}
		} else {
			m_oGameResultPanel.SetWeightDoubleActive(false);
			m_oGameResultPanel.SetFlapsDoubleActive(false);
			m_oGameResultPanel.ShowSharingOptions(false, string.Empty, string.Empty);
		}
		m_oGameResultPanel.SetCharacterSprite(aCharacterData.gameSpriteName);

        return GameMode.HandicapScore.isBestWeight;
	}
	
	/// <summary>
	/// Builds a second record holding only coins and distance and hands it to HandleLocalScore. It
	/// runs after HandleScore, so Coins is already doubled when that doubling applied.
	/// </summary>
	private void HandleScores()
	{
		FitFlapScoreData newScore = new FitFlapScoreData();
		
		newScore.Coins = GameMode.Coins;
		newScore.mDistance = GameMode.Score;
		
		HandleLocalScore(newScore);
	}
	
	private void HandleFacebookScore(FitFlapScoreData newScore)
	{
	}
	
	/// <summary>
	/// Starts a real-money purchase of the package named by the event string. It needs network, a
	/// ready store and product data; otherwise the no-network popup appears. A package that is not
	/// Purchasable does nothing. A purchasable one gets a loading popup, reused after
	/// DisableContainer if one is already held, plus the timeout coroutine and the buy call.
	/// </summary>
	private void OnBuyWithRealMoney(BKEventParameter arg0)
	{
		Package package = ServiceLocator<GameContext>.Instance.StoreDatasManager.GetChildPackage(arg0.stringParameter);
		
		if (ServiceLocator<GameContext>.Instance.Connectivity.HasNetwork && ServiceLocator<GameContext>.Instance.StoreDatasManager.IsReady && package.productData != null)
		{
			if(package.status == Package.EPackageStatus.Purchasable)
			{
				if(oNetworkLoadingPopup == null)
				{
					oNetworkLoadingPopup = ServiceLocator<GameContext>.Instance.panelManager.ShowPanel("MenuLoadingPopup") as MenuLoadingPopup;
				}
				else
				{
					oNetworkLoadingPopup.DisableContainer();
				}
				
				oNetworkLoadingPopup.ConfigureDescription("MENU_PURCHASE_POPUP_TITLE", "MENU_PURCHASE_POPUP_DESCRIPTION");
				
				// Started before BuyPackage, so a PackageBought event raised during that call
				// already finds the handle to stop.
				coroutineTimeOut = ServiceLocator<GameContext>.Instance.GetGameObjectManager().StartCoroutine(BuyTimeOut());
				ServiceLocator<GameContext>.Instance.StoreDatasManager.BuyPackage(package, Currencies.CurrencyKind.Money);
			}
		}
		else
		{
			NoNetworkPopup.ShowPopup();
		}
	}
	
	private void OnNoNetwork(BKEventParameter arg0)
	{
		NoNetworkPopup.ShowPopup();
	}
	
	private void OnRestorePurchase(BKEventParameter parameter)
	{
		ServiceLocator<GameContext>.Instance.StoreDatasManager.RestorePurchase();
	}
	
	/// <summary>
	/// Hides the loading popup after 20 seconds unless StopLoadingPopUp stopped this first, then
	/// clears the handle.
	/// </summary>
	private IEnumerator BuyTimeOut()
	{
		yield return new WaitForSeconds(20.0f);
		
		ServiceLocator<GameContext>.Instance.panelManager.HidePanel("MenuLoadingPopup");
		coroutineTimeOut = null;
	}
	
	private void OnPackageBought(BKEventParameter arg0)
	{
		ServiceLocator<GameContext>.Instance.EventManager.FireEvent("WeightUpdated");
	}
	
	/// <summary>
	/// Stops the timeout if one is running and hides the loading popup; with no timeout running,
	/// only the popup is hidden.
	/// </summary>
	private void StopLoadingPopUp(BKEventParameter arg0)
	{
		if (coroutineTimeOut != null)
		{
			ServiceLocator<GameContext>.Instance.GetGameObjectManager().StopCoroutine(coroutineTimeOut);
		}
        
		coroutineTimeOut = null;
		
		ServiceLocator<GameContext>.Instance.panelManager.HidePanel("MenuLoadingPopup");
	}
	
	// Fermeture de la Pop up si on ferme l'app en pleine synchro
	private void OnApplicationFocus(bool a_isFocus)
	{
		// On regaining focus, hides the popup held from OnBuyWithRealMoney, looked up by its
		// object name; popups not held in that field are left alone.
		if(a_isFocus)
		{
			if(oNetworkLoadingPopup != null)
			{
				ServiceLocator<GameContext>.Instance.panelManager.HidePanel(oNetworkLoadingPopup.name);
			}
		}
	}
}
