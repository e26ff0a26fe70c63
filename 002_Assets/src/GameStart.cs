using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Core;

/// <summary>
/// The boot object the scene would have held: creates the game context and its services, the menu and flight
/// modes with their states (linked as the scene linked them), registers the game's data, shows the splash screens
/// and enters the menu's first state (3001).
/// </summary>
public class GameStart : MonoBehaviour
{
    void Awake()
    {
        GameContext context = new GameContext();
        ServiceLocator<GameContext>.Instance = context;

        RegisterData();
        CreateMenuMode(context);
        CreateFlightMode(context, NewMode<MotionGameMode>("MotionGameMode"), true);
        CreateFlightMode(context, NewMode<FitFlapGameMode>("TouchGameMode"), false);
        ShowSplashscreens();

        context.GameModes.Load("MenuGameMode");
    }

    #region Data

    /// <summary>
    /// Characters and store packages, as the scene's GameDataRegisterer and package objects held them.
    /// </summary>
    void RegisterData()
    {
        GameObject holder = new GameObject("GameData");
        holder.SetActive(false);
        GameDataRegisterer registerer = holder.AddComponent<GameDataRegisterer>();
        registerer.packageList = new List<Package>();

        registerer.packageList.Add(NewCharacter(holder, "pig", "CHAR_PIG", "Pig", 1000, 3, Package.EPackageStatus.PreInstalled, 0));
        registerer.packageList.Add(NewCharacter(holder, "turtle", "CHAR_TURTLE", "Turtle", 1200, 4, Package.EPackageStatus.Purchasable, 500));
        registerer.packageList.Add(NewCharacter(holder, "fish", "CHAR_FISH", "Fish", 800, 5, Package.EPackageStatus.Purchasable, 1000));

        NewPackage<Package>(holder, "noads", Package.EPackageStatus.Purchasable, 0);
        NewPackage<Package>(holder, "instantfit", Package.EPackageStatus.Purchasable, 0);
        NewPackage<Package>(holder, "1bottle", Package.EPackageStatus.Purchasable, 100);
        NewPackage<Package>(holder, "2bottles", Package.EPackageStatus.Purchasable, 180);
        NewPackage<Package>(holder, "4bottles", Package.EPackageStatus.Purchasable, 300);
        NewPackage<Package>(holder, "100mboost", Package.EPackageStatus.Purchasable, 150);
        NewPackage<Package>(holder, "200mboost", Package.EPackageStatus.Purchasable, 250);

        holder.SetActive(true);
        GameAchievements.Register(ServiceLocator<GameContext>.Instance.AchievementManager);
    }

    Package NewCharacter(GameObject holder, string id, string nameKey, string sprite, int maxBoost, int hitpoints, Package.EPackageStatus status, int coins)
    {
        FitFlapPackage package = NewPackage<FitFlapPackage>(holder, id, status, coins);
        CharacterData character = package.gameObject.AddComponent<CharacterData>();
        character.nameLocalizationKey = nameKey;
        character.gameSpriteName = sprite;
        character.maxBoost = maxBoost;
        character.baseHitpoints = hitpoints;
        character.SaveKey = id;
        package.UnlockableContent.Add(character);
        return package;
    }

    T NewPackage<T>(GameObject holder, string id, Package.EPackageStatus status, int coins) where T : Package
    {
        GameObject packageObject = new GameObject(id);
        packageObject.transform.parent = holder.transform;
        T package = packageObject.AddComponent<T>();
        typeof(Package).GetField("_stringPackageName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(package, id);
        package.DefaultName = id;
        package.status = status;
        package.CoinsCost = coins;
        return package;
    }

    #endregion

    #region Modes

    T NewMode<T>(string name) where T : GameMode
    {
        return new GameObject(name).AddComponent<T>();
    }

    T AddState<T>(GameMode mode) where T : AGameState
    {
        GameObject stateObject = new GameObject(typeof(T).Name);
        stateObject.transform.parent = mode.transform;
        T state = stateObject.AddComponent<T>();
        mode.states.Add(state);
        return state;
    }

    void CreateMenuMode(GameContext context)
    {
        FitFlapMenuGameMode menu = NewMode<FitFlapMenuGameMode>("MenuGameMode");
        AddState<MenuTitleState>(menu);
        AddState<MenuAvatarSelectionState>(menu);
        AddState<MenuLevelSelectionState>(menu);
        AddState<MenuWallOfferState>(menu);
        AddState<MenuLeaderboardState>(menu);
        AddState<MenuTutorialState>(menu);
        AddState<MenuFFFBState>(menu);
        FitFlapSettingsState settings = AddState<FitFlapSettingsState>(menu);
        AddState<BKLanguageSelectionState>(menu).OutState = settings;
        AddState<BKGameSelectionState>(menu);
        AddState<BKStoreState>(menu);
        AddState<BKQuitState>(menu);
        int[] panelStates = { 3002, 3002, 3007, 3009, 1006, 1000, 1001, 1004, 1005 };
        string[] panels = { "MenuASelectionPanel", "MenuAvatarSelectionPanel", "MenuWallOfferPanel", "MenuLeaderboardPanel",
            "FitFlapSettingsPanel", "LanguageSelectionPanel", "GameModeSelectionPanel", "BKFBPanel", "StorePanel" };
        menu.panelStateIds.AddRange(panelStates);
        menu.panelNames.AddRange(panels);
        context.GameModes.Register(menu, "MenuGameMode");
    }

    /// <summary>
    /// A flight mode: loading → calibration, flap detection and test flight (camera) or tutorial (taps) → intro →
    /// gameplay → continue → outro → result (camera) or post-run leaderboard (taps).
    /// </summary>
    void CreateFlightMode(GameContext context, FitFlapGameMode mode, bool camera)
    {
        mode.UIParallax.Layers = new List<UIParallaxLayer>();
        mode.CameraAnimator.PointsMachines = new List<MoveFromPointToPoint>();
        mode.CameraAnimator.OutroDuration = 2f;
        mode.GatesManager.GenerationPlatformNumber = 3;
        mode.GatesManager.DyingTime = 1f;
        mode.GatesManager.DyingObstaclesSpeed = 5f;
        mode.timeCycle.colorTints = new List<Color> { Color.white };
        mode.timeCycle.foreGround = new List<Material>();
        mode.timeCycle.medGround = new List<Material>();
        mode.timeCycle.backGround = new List<Material>();
        mode.timeCycle.skyTextures = new List<Texture2D> { Resources.Load<Texture2D>("Sky") };
        mode.timeCycle.skyMat = Resources.Load<Material>("SkyMaterial");
        mode.timeCycle.astresPositions = new List<Vector3> { Vector3.zero, Vector3.up };
        mode.timeCycle.colorsCoef = new float[] { 1f, 1f, 1f };
        mode.ExitState.GameModeName = "MenuGameMode";

        List<AGameState> flow = new List<AGameState>();
        FitFlapLoadingState loading = AddState<FitFlapLoadingState>(mode);
        loading.panelsToLoad = new List<string> { "GameCommonPanel", "GamePlayPanel", "GameIntroPanel", "GameContinuePanel" };
        flow.Add(loading);
        if (camera)
        {
            flow.Add(AddState<FitFlapCalibrationState>(mode));
            flow.Add(AddState<FitFlapFlapDetectionState>(mode));
            flow.Add(AddState<FitFlapTestFlightState>(mode));
        }
        else
        {
            flow.Add(AddState<FitFlapTutoState>(mode));
        }
        FitFlapIntroState intro = AddState<FitFlapIntroState>(mode);
        intro.showScoreGroup = true;
        flow.Add(intro);
        FitFlapGameplayState gameplay = AddState<FitFlapGameplayState>(mode);
        gameplay.showScoreGroup = true;
        flow.Add(gameplay);
        flow.Add(AddState<FitFlapContinueState>(mode));
        flow.Add(AddState<FitFlapOutroState>(mode));
        if (camera)
        {
            flow.Add(AddState<FitFlapResultState>(mode));
            AddState<BKSettingsState>(mode);
        }
        else
        {
            flow.Add(AddState<FitFlapLeaderboardState>(mode));
        }
        for (int i = 0; i + 1 < flow.Count; i++)
        {
            flow[i].OutState = flow[i + 1];
        }
        context.GameModes.Register(mode, mode.name);
    }

    #endregion

    void ShowSplashscreens()
    {
        GameObject splashObject = new GameObject("Splashscreens");
        splashObject.SetActive(false);
        Splashscreens splashscreens = splashObject.AddComponent<Splashscreens>();
        splashscreens.Splashs = new GameObject[] { new GameObject("Splash_Studio"), new GameObject("Splash_FitFlap") };
        splashObject.SetActive(true);
    }
}
