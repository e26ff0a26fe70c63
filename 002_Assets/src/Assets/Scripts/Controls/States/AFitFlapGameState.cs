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

	private GameResultPanel m_oGameResultPanel;
	private int headPickPhoto;
	protected bool resultShown;
	protected bool adsPending;
	protected Texture2D avatarTexture;
	private bool bitoSharingDone;
    private bool mb_HelpUsForABonus = true;
	private bool replayRequested;

	private bool bitoNoAds;
	/// <summary>
	/// 	Reference to the network loading popup.
	/// </summary>
	private MenuLoadingPopup oNetworkLoadingPopup = null;
	
	private MenuLoadingPopup oNetworkLoadingPopup2 = null;
	
	private Coroutine coroutineTimeOut = null;
	
	internal override int StateId {
		get {
			return 8;
		}
	}
    public Texture2D pictureFB;
    
	/// <summary>
	/// 	Enter the level
	/// </summary>
	internal override void OnEnter() {
		base.OnEnter ();

		oNetworkLoadingPopup2 = null;
		oNetworkLoadingPopup = null;
		
		bitoNoAds = ServiceLocator<GameContext>.Instance.Store.IsPurchased("noads");
		adsPending = false;
		resultShown = false;
		replayRequested = false;
		
		m_oGameResultPanel = ServiceLocator<GameContext>.Instance.Gui.FindWidget("GameResultPanel") as GameResultPanel;
		
		PreparePanel();
		
		PopulateView();
		
		DateTime aLastDate = ((PlayerProfile)((Holder<PlayerProfile>)ServiceLocator<GameContext>.Instance.Profiles).GetValue()).lastShareBonusDate;
		if (DateTime.Now.Subtract(aLastDate).Days >= 1)
		{
			bitoSharingDone = true;
			m_oGameResultPanel.SetFacebookFlaps(nbBonusFacebookShareFlaps);
		}
		else
		{
			bitoSharingDone = false;
			m_oGameResultPanel.SetFacebookFlaps(nbFacebookShareFlaps);
		}
	}
	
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
	
	protected void PopulateView() {
		int aiImageIdx = 0;
		
		bool abIsNewHighScore = HandleScore();
		HandleScores();
		
		Texture2D aResourceImage = null;

		if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus) {
			// Iterate on facebook pics.
			foreach(Texture2D aImage in ServiceLocator<GameContext>.Instance.FacebookController.GetPictures()) {
				m_oGameResultPanel.SetPhotoTexture(aImage, aiImageIdx);
				
				aiImageIdx++;
				if(aiImageIdx >= 2) break;
			}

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
		
		m_oGameResultPanel.SelectPhoto(-1);
	}
	
	/// <summary>
	/// 	Leave this state.
	/// </summary>
	internal override void OnExit() {
		base.OnExit();
		
		ServiceLocator<GameContext>.Instance.FacebookController.StopAllRegisteredStreams();
	}
	
	/// <summary>
	/// 	Update this instance.
	/// </summary>
	internal override int UpdateState()
	{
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
		base.RegisterForEvents();
		ServiceLocator<GameContext>.Instance.Events.Register(BKEventType.PlayAgain, OnPlayAgain);
		ServiceLocator<GameContext>.Instance.Events.Register("SelectPhoto", OnSelectPhoto);
		ServiceLocator<GameContext>.Instance.Events.Register("InviteFriendFB", OnInviteFriendFB);
		ServiceLocator<GameContext>.Instance.Events.Register("SharePhotoFB", OnShareClick);
		ServiceLocator<GameContext>.Instance.Events.Register("PhotoSharingConfirm", OnPhotoSharingConfirm);
		ServiceLocator<GameContext>.Instance.Events.Register("PhotoSharingDeny", OnPhotoSharingDeny);
		ServiceLocator<GameContext>.Instance.Events.Register("FacebookDualPressed", OnFacebookDualPressed);
		ServiceLocator<GameContext>.Instance.Events.Register("HelpUsExpires", OnHelpUsExpires);
		ServiceLocator<GameContext>.Instance.Events.Register("Timeout", OnTimeout);
		ServiceLocator<GameContext>.Instance.Events.Register("DoubleFlaps", OnDoubleFlaps);
		ServiceLocator<GameContext>.Instance.Events.Register("DoubleLooseWeight", OnDoubleLooseWeight);
        ServiceLocator<GameContext>.Instance.Events.Register("BuyWithRealMoney", OnBuyWithRealMoney);
	}
	
	/// <summary>
	/// 	Unregister controller events;
	/// </summary>
	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.Events.Unregister(BKEventType.PlayAgain, OnPlayAgain);
		ServiceLocator<GameContext>.Instance.Events.Unregister("SelectPhoto", OnSelectPhoto);
		ServiceLocator<GameContext>.Instance.Events.Unregister("InviteFriendFB", OnInviteFriendFB);
		ServiceLocator<GameContext>.Instance.Events.Unregister("SharePhotoFB", OnShareClick);
		ServiceLocator<GameContext>.Instance.Events.Unregister("PhotoSharingConfirm", OnPhotoSharingConfirm);
		ServiceLocator<GameContext>.Instance.Events.Unregister("PhotoSharingDeny", OnPhotoSharingDeny);
		ServiceLocator<GameContext>.Instance.Events.Unregister("FacebookDualPressed", OnFacebookDualPressed);
		ServiceLocator<GameContext>.Instance.Events.Unregister("HelpUsExpires", OnHelpUsExpires);
		ServiceLocator<GameContext>.Instance.Events.Unregister("Timeout", OnTimeout);
		ServiceLocator<GameContext>.Instance.Events.Unregister("DoubleFlaps", OnDoubleFlaps);
		ServiceLocator<GameContext>.Instance.Events.Unregister("DoubleLooseWeight", OnDoubleLooseWeight);
        ServiceLocator<GameContext>.Instance.Events.Unregister("BuyWithRealMoney", OnBuyWithRealMoney);
	}
	
	internal void OnDoubleFlaps(BKEventParameter bkEvent)
	{
		ServiceLocator<GameContext>.Instance.Store.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), GameMode.Coins);
		
		m_oGameResultPanel.SetFlapsDoubleActive(true);
		
		m_oGameResultPanel.ShowFlapsReward(GameMode.Coins, GameMode.Coins * 2, false);
	}
	
	internal void OnDoubleLooseWeight(BKEventParameter bkEvent)
	{
		CharacterData aCharacterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter();
		if (aCharacterData.CurrentWeight - aCharacterData.minWeight < GameMode.HandicapScore.CaloriesReal / 1000)
		{
			GameMode.HandicapScore.CaloriesReal = (int)((aCharacterData.CurrentWeight - aCharacterData.minWeight) * 1000.0f);
		}
		
		float aPreviousWeight = aCharacterData.WeightToRatio(aCharacterData.CurrentWeight - GameMode.HandicapScore.CaloriesReal / 1000.0f);
		((PlayerProfile)((Holder<PlayerProfile>)ServiceLocator<GameContext>.Instance.Profiles).GetValue()).allFitFlapBestWeights[ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter().SaveKey].bestWeight = aPreviousWeight;
		aCharacterData.Tier = aCharacterData.CurrentBoost;
		aCharacterData.WeightRatio = aPreviousWeight;
		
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
	
	internal void Replay()
	{
		if (GameMode.AvatarControl != null && GameMode.AvatarControl.Animator != null)
		{
            GameMode.AvatarControl.Animator.Revive();
		}
		
		ServiceLocator<GameContext>.Instance.FacebookController.StopAllRegisteredStreams();
		
		CommonPanel.Reset();
		replayRequested = true;
		
		FlurryController.LogEvent("replay_" + ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCharacterName());
	}
	
	internal void OnTimeout(BKEventParameter aEventParameter)
	{
		m_oGameResultPanel.ShowPlayAgainButtonAnimated();
	}
	
	internal void OnSelectPhoto(BKEventParameter aEventParameter)
	{
		headPickPhoto = Int32.Parse(aEventParameter.Data);
		m_oGameResultPanel.SelectPhoto(headPickPhoto);
	}
	internal void ShowHelpUsPopup()
	{
		m_oGameResultPanel.SelectPhoto(headPickPhoto);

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
		ServiceLocator<GameContext>.Instance.Gui.HideGUIElementByName("GamePhotoSharingPopup");
		m_oGameResultPanel.EnablePhotoSharing();
		m_oGameResultPanel.playAgainButton.enabled = true;
	}
	
	private void OnPostPhotoFailed()
	{
		ServiceLocator<GameContext>.Instance.Gui.HideGUIElementByName("MenuLoadingPopup");
		ServiceLocator<GameContext>.Instance.Gui.HideGUIElementByName("GamePhotoSharingPopup");
	}
	
	private void OnPostPhotoSucceeded()
	{
		m_oGameResultPanel.HideFlapsRewardFX();
		bool abRetrieve = ServiceLocator<GameContext>.Instance.AchievementManager.AddAchievementProgress(EAchievementKey.ShareFacebookPhoto);
		ServiceLocator<GameContext>.Instance.Gui.HideGUIElementByName("MenuLoadingPopup");
		ServiceLocator<GameContext>.Instance.Gui.HideGUIElementByName("GamePhotoSharingPopup");
		
		if (bitoSharingDone)
		{
			m_oGameResultPanel.ShowFlapsReward(nbBonusFacebookShareFlaps, GameMode.Coins + nbBonusFacebookShareFlaps, true);
			((PlayerProfile)((Holder<PlayerProfile>)ServiceLocator<GameContext>.Instance.Profiles).GetValue()).lastShareBonusDate = DateTime.Now;
			ServiceLocator<GameContext>.Instance.Store.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), nbBonusFacebookShareFlaps);
		}
		else
		{
			m_oGameResultPanel.ShowFlapsReward(nbFacebookShareFlaps, GameMode.Coins + nbFacebookShareFlaps, true);
			ServiceLocator<GameContext>.Instance.Store.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), nbFacebookShareFlaps);
		}
		
        ((Holder<PlayerProfile>)ServiceLocator<GameContext>.Instance.Profiles).Save();
	}
	
	/// <summary>
	/// 	Calculates player's score
	/// </summary>
	/// <description>
	/// 		Calculates player's score.
	/// </description>
	private bool HandleScore()
	{
		FitFlapScoreData newScore = new FitFlapScoreData();
		
		if (bitoNoAds)
		{
			if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
			{
				GameMode.Coins *= 2;
			}
		}
		
		newScore.Coins = GameMode.Coins;
		newScore.mDistance = GameMode.Score;
		newScore.LifeIndex = Provider.LifeIndex;
		newScore.PlayerIndex = Provider.PlayerIndex;
		
		PlayerProfile aProfile = ((Holder<PlayerProfile>)ServiceLocator<GameContext>.Instance.Profiles).GetValue() as PlayerProfile;
		CharacterData aCharacterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter ();
		
		bool abCanLoseWeight = aCharacterData.minWeight != aCharacterData.CurrentWeight;
		
		GameMode.HandicapScore.Calories = GameMode.CaloriesEarned;
		GameMode.HandicapScore.Flaps = Mathf.FloorToInt(GameMode.HandicapScore.Calories * GameMode.calToFlapsMultiplier); 
		
		GameMode.HandicapScore.CaloriesReal = GameMode.HandicapScore.Calories;
		
		if (bitoNoAds)
		{
			if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
			{
				GameMode.HandicapScore.CaloriesReal *= 2;
			}
		}
		
		if (aCharacterData.CurrentWeight - aCharacterData.minWeight < GameMode.HandicapScore.CaloriesReal / 1000)
		{
			GameMode.HandicapScore.CaloriesReal = (int)((aCharacterData.CurrentWeight - aCharacterData.minWeight) * 1000.0f);
		}
		
		GameMode.HandicapScore.FlapsMultiplier = GameMode.calToFlapsMultiplier;
		
		float aPreviousWeight = aCharacterData.WeightToRatio(aCharacterData.CurrentWeight - GameMode.HandicapScore.CaloriesReal / 1000.0f);
		aProfile.allFitFlapBestWeights[aProfile.idxLifeSelected].bestWeight = aPreviousWeight;
		aCharacterData.Tier = aCharacterData.CurrentBoost;
		aCharacterData.WeightRatio = aPreviousWeight;
		
		bool abNewAchievementBick = newScore.mDistance - aCharacterData.CurrentBoost > GameMode.distanceToValidateTodayGame;
		
		if (abNewAchievementBick) 
		{
			if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
			{
				if (System.DateTime.Now > aProfile.allFitFlapBestWeights[aProfile.idxLifeSelected].achievedLocalTime)
					aProfile.allFitFlapBestWeights[aProfile.idxLifeSelected].achievedLocalTime = System.DateTime.Now;
			}
		}
		
		if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus) { 
			if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapMode == CameraMode.Camera &&
				!GameMode.alreadyTouchedForWin) {
				
				GameMode.alreadyTouchedForWin = true;
				ServiceLocator<GameContext>.Instance.AchievementManager.AddAchievementProgress(EAchievementKey.FlapScoreAchievement, newScore.mDistance);
			}
		} else {
			if (!GameMode.alreadyTouchedForWin) {
				GameMode.alreadyTouchedForWin= true;
				bool abDontCare = ServiceLocator<GameContext>.Instance.AchievementManager.AddAchievementProgress(EAchievementKey.TouchScoreAchievement, newScore.mDistance);
			}
		}
		// Save the character and update the leaderboard with the new score.
		ServiceLocator<GameContext>.Instance.PlayerCharacter.SaveCurrentCharacter();
		GameMode.HandicapScore.isBestWeight = ServiceLocator<GameContext>.Instance.LeaderboardDataCollection.UpdateMode(_gameMode.ModeId, string.Empty, ServiceLocator<GameContext>.Instance.Profiles.CurrentProfileIdx, newScore);
		ServiceLocator<GameContext>.Instance.Store.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), newScore.Coins);

        if (GameMode.HandicapScore.isBestWeight)
        {
            GameMode.newScore = newScore;
        }
		((Holder<PlayerProfile>)ServiceLocator<GameContext>.Instance.Profiles).Save();
		ServiceLocator<GameContext>.Instance.LeaderboardDataCollection.Save();
		GameMode.newScoreHistory = newScore;
		
		// Fill up the score text with the proper format and assigns
		// what is to be assigned.
		m_oGameResultPanel.ShowResults(Mathf.FloorToInt(newScore.mDistance),	// Distance
							GameMode.HandicapScore.isBestWeight,	// Best Weight
							newScore.Coins, 					// Player's Coins
							abCanLoseWeight ? GameMode.HandicapScore.CaloriesReal : 0	// Gained Weight
						);
		
		m_oGameResultPanel.weightWidget.SetWeights(aCharacterData.Tier, aCharacterData.CurrentBoost, aCharacterData.MaxBoostWithBonus,
						abCanLoseWeight ? GameMode.HandicapScore.CaloriesReal : 0,
		                    ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter().gameSpriteName);
		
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
	
	private void OnBuyWithRealMoney(BKEventParameter arg0)
	{
		Package package = ServiceLocator<GameContext>.Instance.Store.GetPackage(arg0.Data);
		
		if (ServiceLocator<GameContext>.Instance.Connectivity.HasNetwork && ServiceLocator<GameContext>.Instance.Store.IsReady && package.productData != null)
		{
			if(package.status == Package.EPackageStatus.Purchasable)
			{
				if(oNetworkLoadingPopup == null)
				{
					oNetworkLoadingPopup = ServiceLocator<GameContext>.Instance.Gui.FindPopup("MenuLoadingPopup") as MenuLoadingPopup;
				}
				else
				{
					oNetworkLoadingPopup.DisableContainer();
				}
				
				oNetworkLoadingPopup.ConfigureDescription("MENU_PURCHASE_POPUP_TITLE", "MENU_PURCHASE_POPUP_DESCRIPTION");
				
				coroutineTimeOut = ServiceLocator<GameContext>.Instance.GetCoroutineHost().StartCoroutine(BuyTimeOut());
				ServiceLocator<GameContext>.Instance.Store.BuyPackage(package, Currencies.CurrencyKind.Money);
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
		ServiceLocator<GameContext>.Instance.Store.RestorePackages();
	}
	
	private IEnumerator BuyTimeOut()
	{
		yield return new WaitForSeconds(20.0f);
		
		ServiceLocator<GameContext>.Instance.Gui.HideGUIElementByName("MenuLoadingPopup");
		coroutineTimeOut = null;
	}
	
	private void OnPackageBought(BKEventParameter arg0)
	{
		ServiceLocator<GameContext>.Instance.Events.PostEvent("WeightUpdated");
	}
	
	private void StopLoadingPopUp(BKEventParameter arg0)
	{
		if (coroutineTimeOut != null)
		{
			ServiceLocator<GameContext>.Instance.GetCoroutineHost().StopCoroutine(coroutineTimeOut);
		}
        
		coroutineTimeOut = null;
		
		ServiceLocator<GameContext>.Instance.Gui.HideGUIElementByName("MenuLoadingPopup");
	}
	
	// Fermeture de la Pop up si on ferme l'app en pleine synchro
	private void OnApplicationFocus(bool a_isFocus)
	{
		if(a_isFocus)
		{
			if(oNetworkLoadingPopup != null)
			{
				ServiceLocator<GameContext>.Instance.Gui.HideGUIElementByName(oNetworkLoadingPopup.name);
			}
		}
	}
}
