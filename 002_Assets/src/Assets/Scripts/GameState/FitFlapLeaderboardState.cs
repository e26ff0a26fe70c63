/*
 * Shows the end-of-run leaderboard and records the run's result once per game. EnterState fills up
 * to three player photos and calls HandleScore. HandleScore updates the character's weight
 * progress, achievements, currency, saved profile and leaderboard entry, then stores the new score
 * in GameMode.newScore. EnterState copies that reference into _lastScore, so HasBeenSaved blocks a
 * second save if the state is entered again. Button events only set flags or update the panel, and
 * UpdateState turns those flags into the next state.
 */
using UnityEngine;
using Core;

internal partial class FitFlapLeaderboardState : AFitFlapGameState
{
    private bool _spentLifeNumberToRevive;
    private bool _back;
    internal string WebsiteUrl = "http://www.studio.example/";
    private GameLeaderboardPanel _panel;
    /// <summary>
    /// Kept across entries, so the photo chosen last time is reselected when the panel is refilled.
    /// </summary>
    private int _selectedPhoto;
    /// <summary>
    /// Compares references, not values: the cast to object bypasses any overloaded ==. It is true
    /// only while GameMode.newScore is the same instance recorded after the last save, and clearing
    /// _lastScore makes it false.
    /// </summary>
    private bool HasBeenSaved { get { return _lastScore != null && (object)_lastScore == GameMode.newScore; } }
	private FitFlapScoreData _lastScore;
    public FitFlapLeaderboardState() : base()
    {
    }

    internal override int StateId
    {
        get { return (int)FitFlapGameStates.Leaderboard; }
    }

    internal override void EnterState()
    {
        base.EnterState();
        _spentLifeNumberToRevive = false;
        _back = false;
        _panel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel("GameLeaderboardPanel") as GameLeaderboardPanel;


        if (!HasBeenSaved)
        {
            // update best leader results on panel
            int i = 0;
            foreach (Texture2D texture in ServiceLocator<GameContext>.Instance.LeaderBoardStorage.GetPlayersImages())
            {
                _panel.SetPhotoTexture(texture, i);
                i++;
                // Stops after indexes 0, 1 and 2; extra images are ignored, and fewer images fill
                // only the first slots.
                if (i >= 3) break;
            }
            _panel.SelectPhoto(_selectedPhoto);

            bool newHighScore = HandleScore();
			HandleScores();
			
			// Must follow HandleScore, which assigns GameMode.newScore; this makes HasBeenSaved
			// true until a new score object replaces it.
			_lastScore = GameMode.newScore;
        }
    }

    internal override void ExitState()
    {
        base.ExitState();

		ServiceLocator<GameContext>.Instance.LeaderBoardStorage.ClearPictures();
    }

    internal override int UpdateState()
    {
        // We select this option if we want to spend a heart to revive
        if (_spentLifeNumberToRevive)
        {
            // Checked before _back, so if both flags are set the replay wins; FlapStatus then
            // decides between calibration and the intro.
            _panel.EnablePhotoSharing();
			
            if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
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
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.Back, new EventBus.EventCallback(OnBackClick));
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.PlayAgain, new EventBus.EventCallback(OnPlayAgainClick));
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("SelectPhoto", new EventBus.EventCallback(OnSelectPhoto));
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("InviteFriendFB", new EventBus.EventCallback(OnInviteFriendFB));
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("SharePhotoFB", new EventBus.EventCallback(OnShareClick));
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("PhotoSharingConfirm", new EventBus.EventCallback(OnPhotoSharingConfirm));
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("PhotoSharingDeny", new EventBus.EventCallback(OnPhotoSharingDeny));
    }
    
    private void HandleonFBPictureDownloadSucceeded(Texture image, string id)
    {
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.Back, new EventBus.EventCallback(OnBackClick));
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.PlayAgain, new EventBus.EventCallback(OnPlayAgainClick));
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("SelectPhoto", new EventBus.EventCallback(OnSelectPhoto));
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("InviteFriendFB", new EventBus.EventCallback(OnInviteFriendFB));
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("SharePhotoFB", new EventBus.EventCallback(OnShareClick));
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("PhotoSharingConfirm", new EventBus.EventCallback(OnPhotoSharingConfirm));
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("PhotoSharingDeny", new EventBus.EventCallback(OnPhotoSharingDeny));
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

        // Only sets the flag; UpdateState performs the transition on its next call. Clearing
        // _lastScore above lets the next EnterState save a fresh score.
        _spentLifeNumberToRevive = true;
    }

    internal void OnSelectPhoto(BKEventParameter evParams)
    {
        // int.Parse throws on a parameter that is not a whole number, so the event must carry the
        // index as text such as "2".
        _selectedPhoto = int.Parse(evParams.stringParameter);
        _panel.SelectPhoto(_selectedPhoto);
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
        ServiceLocator<GameContext>.Instance.panelManager.HidePanel("GamePhotoSharingPopup");
        _panel.EnablePhotoSharing();
        // Restores the panel controls so the player can continue after declining to share.
        _panel.playAgainButton.enabled = true;
    }

    private void OnPostPhotoFailed()
    {
        ServiceLocator<GameContext>.Instance.panelManager.HidePanel("LoadingPopup");
        ServiceLocator<GameContext>.Instance.panelManager.HidePanel("GamePhotoSharingPopup");
    }

    private void OnPostPhotoSucceeded()
    {
        ServiceLocator<GameContext>.Instance.panelManager.HidePanel("LoadingPopup");
        ServiceLocator<GameContext>.Instance.panelManager.HidePanel("GamePhotoSharingPopup");

        var achiPhoto = ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.ShareFacebookPhoto);
    }

    private bool HandleScore()
    {
        // save score
        var score = new FitFlapScoreData();
        score.Coins = GameMode.Coins;
        score.mDistance = GameMode.Score;
        score.LifeIndex = Profile.CharacterIndex;
        score.profileIndex = Profile.ProfileIndex;

        // Record Score
        var playerProfile = ServiceLocator<GameContext>.Instance.Profiles.GetValue();
        var characterData = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetCurrentCharacter();
        // Calories are floored before conversion: 123.7 earned becomes 123, and with a multiplier
        // of 2.5 the flaps become floor(307.5) = 307.
        GameMode.HandicapScore.OverallCalories = Mathf.FloorToInt(GameMode.CaloriesEarned);
        GameMode.HandicapScore.OverallFlaps = Mathf.FloorToInt(GameMode.HandicapScore.OverallCalories*GameMode.calToFlapsMultiplier);
        GameMode.HandicapScore.CaloriesReal = GameMode.HandicapScore.OverallCalories;
        GameMode.HandicapScore.currentCalToFlapMultiplier = GameMode.calToFlapsMultiplier;
        // Burned calories come off the weight at 1000 per unit, so 123 calories subtract 0.123.
        // WeightToRatio then turns the weight into the progress stored in the profile and on the
        // character.
        float progress = characterData.WeightToRatio(characterData.CurrentWeight - GameMode.HandicapScore.CaloriesReal / 1000f);
        playerProfile.allFitFlapBestWeights[playerProfile.CharacterIndex].bestWeight = progress;
        characterData.Tier = characterData.CurrentBoost;
        characterData.WeightRatio = progress;
        // A run counts only if it beats the current boost by more than the threshold: distance
        // 1500, boost 1000 and a threshold of 300 give 500 > 300.
        bool isNewHighScore = score.mDistance - characterData.CurrentBoost > GameMode.distanceToValidateTodayGame;
        if (isNewHighScore)
        {
            if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
            {
                // Keeps the latest time: the stored time moves forward only if now is later than
                // it.
                if (System.DateTime.Now > playerProfile.allFitFlapBestWeights[playerProfile.CharacterIndex].achievedLocalTime)
                {
                    playerProfile.allFitFlapBestWeights[playerProfile.CharacterIndex].achievedLocalTime = System.DateTime.Now;
                }
            }
        }

        if (ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus)
        {
            // hasLoggedCaloriesToday lets only the first qualifying result unlock a score
            // achievement. In flap mode only camera input qualifies, while touch mode always does.
            if (ServiceLocator<GameContext>.Instance.ModeInfo.inputMethod == CameraMode.Camera && !GameMode.hasLoggedCaloriesToday)
            {
                GameMode.hasLoggedCaloriesToday = true;
                bool achievedCaloriesBurned = ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.FlapScoreAchievement, score.mDistance);
            }  
        }
        else
        {
            if (!GameMode.hasLoggedCaloriesToday)
            {
                GameMode.hasLoggedCaloriesToday = true;
                ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.TouchScoreAchievement, score.mDistance);
            }  
        }
  
        
        
        // save score;
        ServiceLocator<GameContext>.Instance.PlayerCharacter.SaveCurrentCharacter();

        // The leaderboard's return value becomes isBestWeight, which decides whether
        // GameMode.lastScore is replaced and is what HandleScore returns.
        GameMode.HandicapScore.isBestWeight = ServiceLocator<GameContext>.Instance.LeaderBoardStorage.SaveScore(_gameMode.GameModeId, string.Empty, ServiceLocator<GameContext>.Instance.Profiles.CurrentProfileIdx, score);

        // Coins from the run are credited whether or not the score is a best.
        ServiceLocator<GameContext>.Instance.StoreDatasManager.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), score.Coins);

        if (GameMode.HandicapScore.isBestWeight)
        {
            GameMode.lastScore = score;
        }

        ServiceLocator<GameContext>.Instance.Profiles.Save();

        ServiceLocator<GameContext>.Instance.LeaderBoardStorage.ClearPictures();
        // Set last, after every save, and EnterState then copies it into _lastScore to mark this
        // result as recorded.
        GameMode.newScore = score;

        return GameMode.HandicapScore.isBestWeight;
    }

	
	private void HandleScores()
    {
        // Builds a separate score holding only coins and distance, without the character and
        // profile indexes that HandleScore sets.
        var newScore = new FitFlapScoreData();
		newScore.Coins = GameMode.Coins;
		newScore.mDistance = GameMode.Score;

		HandleLocalScore(newScore);
    }
    
    private void HandleFacebookScore(FitFlapScoreData newScore)
    {
    }
}
