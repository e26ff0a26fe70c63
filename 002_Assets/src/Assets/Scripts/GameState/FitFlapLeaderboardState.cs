using UnityEngine;
using Core;

internal partial class FitFlapLeaderboardState : AFitFlapGameState
{
    private bool _spentLifeNumberToRevive;
    private bool _back;
    internal string WebsiteUrl = "http://www.studio.example/";
    private GameLeaderboardPanel _panel;
    private int _adShowed;
    private bool HasBeenSaved { get { return (object)_lastScore == GameMode.newScore; } }
	private FitFlapScoreData _lastScore;
    public FitFlapLeaderboardState() : base()
    {
    }

    internal override int StateId
    {
        get { return (int)FitFlapGameStates.Leaderboard; }
    }

    internal override void OnEnter()
    {
        base.OnEnter();
        _spentLifeNumberToRevive = false;
        _back = false;
        _panel = ServiceLocator<GameContext>.Instance.PopupPanel.PanelForTag("GameLeaderboardPanel") as GameLeaderboardPanel;


        if (!HasBeenSaved)
        {
            // update best leader results on panel
            int i = 0;
            foreach (Texture2D texture in ServiceLocator<GameContext>.Instance.LeaderBoardStorage.GetPlayersImages())
            {
                _panel.SetPhotoTexture(texture, i);
                i++;
                if (i >= 3) break;
            }
            _panel.SelectPhoto(_adShowed);

            bool newHighScore = HandleScore();
			HandleScores();
			
			_lastScore = GameMode.newScore;
        }
    }

    internal override void StateEnding()
    {
        base.StateEnding();

		ServiceLocator<GameContext>.Instance.LeaderBoardStorage.ClearPictures();
    }

    internal override int UpdateState()
    {
        // We select this option if we want to spend a heart to revive
        if (_spentLifeNumberToRevive)
        {
            _panel.EnablePhotoSharing();
			
            if (ServiceLocator<GameContext>.Instance.AppInfo.gameFits)
            {
                return (int)FitFlapGameStates.Calibration;
            }
            return (int)FitFlapGameStates.Intro;
        }

        // We select this option if we want to go back to the main menu
        if (_back)
        {
            return (int)FitFlapGameStates.MainMenu;
        }

        return base.UpdateState();
    }

    // Events
    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        ServiceLocator<GameContext>.Instance.Events.Register(BKEventType.Back, new EventBus.EventCallback(OnBackClick));
        ServiceLocator<GameContext>.Instance.Events.Register(BKEventType.PlayAgain, new EventBus.EventCallback(OnPlayAgainClick));
        ServiceLocator<GameContext>.Instance.Events.Register("SelectPhoto", new EventBus.EventCallback(OnSelectPhoto));
        ServiceLocator<GameContext>.Instance.Events.Register("InviteFriendFB", new EventBus.EventCallback(OnInviteFriendFB));
        ServiceLocator<GameContext>.Instance.Events.Register("SharePhotoFB", new EventBus.EventCallback(OnShareClick));
        ServiceLocator<GameContext>.Instance.Events.Register("PhotoSharingConfirm", new EventBus.EventCallback(OnPhotoSharingConfirm));
        ServiceLocator<GameContext>.Instance.Events.Register("PhotoSharingDeny", new EventBus.EventCallback(OnPhotoSharingDeny));
    }
    
    private void HandleonFBPictureDownloadSucceeded(Texture image, string id)
    {
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.Events.Unregister(BKEventType.Back, new EventBus.EventCallback(OnBackClick));
        ServiceLocator<GameContext>.Instance.Events.Unregister(BKEventType.PlayAgain, new EventBus.EventCallback(OnPlayAgainClick));
        ServiceLocator<GameContext>.Instance.Events.Unregister("SelectPhoto", new EventBus.EventCallback(OnSelectPhoto));
        ServiceLocator<GameContext>.Instance.Events.Unregister("InviteFriendFB", new EventBus.EventCallback(OnInviteFriendFB));
        ServiceLocator<GameContext>.Instance.Events.Unregister("SharePhotoFB", new EventBus.EventCallback(OnShareClick));
        ServiceLocator<GameContext>.Instance.Events.Unregister("PhotoSharingConfirm", new EventBus.EventCallback(OnPhotoSharingConfirm));
        ServiceLocator<GameContext>.Instance.Events.Unregister("PhotoSharingDeny", new EventBus.EventCallback(OnPhotoSharingDeny));
    }

    internal void OnBackClick(BKEventParameter evParams)
    {
        _back = true;
    }

    internal void OnPlayAgainClick(BKEventParameter evParams)
    {
        // clear last score
        _lastScore = null;

        if (GameMode.AvatarControl != null)
        {
            // put avatar in ready posture
            if (GameMode.AvatarControl.Animator != null)
            {
                GameMode.AvatarControl.Animator.Revive();
            }
        }

        ServiceLocator<GameContext>.Instance.LeaderBoardStorage.ClearPictures();
        CommonPanel.CloseStore();

        _spentLifeNumberToRevive = true;
    }

    internal void OnSelectPhoto(BKEventParameter evParams)
    {
        _adShowed = int.Parse(evParams.strParam);
        _panel.SelectPhoto(_adShowed);
    }

    internal void OnShareClick(BKEventParameter args)
    {
    }

    internal void OnInviteFriendFB(BKEventParameter args)
    {
    }

    internal void OnPhotoSharingConfirm(BKEventParameter args)
    {
    }

    internal void OnPhotoSharingDeny(BKEventParameter args)
    {
        ServiceLocator<GameContext>.Instance.PopupPanel.HidePopup("GamePhotoSharingPopup");
        _panel.EnablePhotoSharing();
        _panel.playAgainButton.enabled = true;
    }

    private void OnPostPhotoFailed()
    {
        ServiceLocator<GameContext>.Instance.PopupPanel.HidePopup("LoadingPopup");
        ServiceLocator<GameContext>.Instance.PopupPanel.HidePopup("GamePhotoSharingPopup");
    }

    private void OnPostPhotoSucceeded()
    {
        ServiceLocator<GameContext>.Instance.PopupPanel.HidePopup("LoadingPopup");
        ServiceLocator<GameContext>.Instance.PopupPanel.HidePopup("GamePhotoSharingPopup");

        var achiPhoto = ServiceLocator<GameContext>.Instance.AchievementManager.ForceAchievementSuccess(EAchievementKey.ShareFacebookPhoto);
    }

    private bool HandleScore()
    {
        // save score
        var score = new FitFlapScoreData();
        score.coinsCount = GameMode.Coins;
        score.value = GameMode.Score;
        score.animationTrainerIndex = Provider.CharacterIndex;
        score.profileIndex = Provider.ProfileIndex;

        // Record Score
        var fitFlapPlayerProfiles = ServiceLocator<GameContext>.Instance.PlayerProfiles.GetCurrent() as PlayerProfile;
        var characterData = ServiceLocator<GameContext>.Instance.CharacterList.GetCharacter();
        GameMode.calorieInformation.OverallCalories = Mathf.FloorToInt((float)GameMode.iteratorInt);
        GameMode.calorieInformation.OverallFlaps = Mathf.FloorToInt(GameMode.calorieInformation.OverallCalories*GameMode.calToFlapsMultiplier);
        GameMode.calorieInformation.currentCalories = GameMode.calorieInformation.OverallCalories;
        GameMode.calorieInformation.currentCalToFlapMultiplier = GameMode.calToFlapsMultiplier;
        float progress = characterData.WeightToRatio(characterData.CurrentWeight - GameMode.calorieInformation.currentCalories / 1000f);
        fitFlapPlayerProfiles.playerAchievementInfo[fitFlapPlayerProfiles.activeAchievementID].goalProgression = progress;
        characterData.Tier = characterData.CurrentBoost;
        characterData.WeightRatio = progress;
        bool isNewHighScore = score.value - characterData.CurrentBoost > GameMode.distanceToValidateTodayGame;
        if (isNewHighScore)
        {
            if (ServiceLocator<GameContext>.Instance.AppInfo.gameFits)
            {
                if (System.DateTime.Now > fitFlapPlayerProfiles.playerAchievementInfo[fitFlapPlayerProfiles.activeAchievementID].achievementDate)
                {
                    fitFlapPlayerProfiles.playerAchievementInfo[fitFlapPlayerProfiles.activeAchievementID].achievementDate = System.DateTime.Now;
                }
            }
        }

        if (ServiceLocator<GameContext>.Instance.AppInfo.gameFits)
        {
            if (ServiceLocator<GameContext>.Instance.AppInfo.inputMethod == CameraMode.Camera && !GameMode.hasLoggedCaloriesToday)
            {
                GameMode.hasLoggedCaloriesToday = true;
                bool achievedCaloriesBurned = ServiceLocator<GameContext>.Instance.AchievementManager.AddAndTestConditionSuccess(EAchievementKey.FlapScoreAchievement, score.value);
            }  
        }
        else
        {
            if (!GameMode.hasLoggedCaloriesToday)
            {
                GameMode.hasLoggedCaloriesToday = true;
                ServiceLocator<GameContext>.Instance.AchievementManager.AddAndTestConditionSuccess(EAchievementKey.TouchScoreAchievement, score.value);
            }  
        }
  
        
        
        // save score;
        ServiceLocator<GameContext>.Instance.CharacterList.SaveProfiles();

        GameMode.calorieInformation.isSaved = ServiceLocator<GameContext>.Instance.LeaderBoard.SaveScore(_gameMode.LeaderboardKey, string.Empty, ServiceLocator<GameContext>.Instance.PlayerProfiles.CurrentProfileIdx, score);

        ServiceLocator<GameContext>.Instance.MoneyStore.AddCoins(Currencies.CurrencyKind.Coins.ToString(), score.coinsCount);

        if (GameMode.calorieInformation.isSaved)
        {
            GameMode.lastScore = score;
        }

        ServiceLocator<GameContext>.Instance.PlayerProfiles.SaveProfiles();

        ServiceLocator<GameContext>.Instance.LeaderBoard.ClearPictures();
        GameMode.newScore = score;

        return GameMode.calorieInformation.isSaved;
    }

	
	private void HandleScores()
    {
        var newScore = new FitFlapScoreData();
		newScore.coinsCount = GameMode.Coins;
		newScore.value = GameMode.Score;

		HandleLocalScore(newScore);
    }
    
    private void HandleFacebookScore(FitFlapScoreData newScore)
    {
    }
}
