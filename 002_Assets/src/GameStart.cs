/*
 * Builds the game at start-up in code: a game context published through the service locator,
 * character and store package objects, the menu mode, two flight modes and the splash screens.
 * Awake runs these steps in order and ends by loading the menu mode under the same key it was
 * registered with. Objects whose fields must be filled are built under an inactive parent, filled,
 * then activated, so the components' Awake runs only after the fields are set. Each mode gets its
 * states as child objects, plus two parallel lists that pair state ids with panel names by index.
 */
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
        // The context is published first because later steps, such as the achievement registration
        // in RegisterData, read it back through ServiceLocator<GameContext>.Instance.
        ServiceLocator<GameContext>.Instance = context;
        gameObject.AddComponent<UpsightConfig>();

        RegisterData();
        CreateMenuMode(context);
        // The flag picks the flow: true builds the camera flow with calibration, false builds the
        // tap flow with the tutorial. Each mode is registered under its GameObject name,
        // "MotionGameMode" or "TouchGameMode".
        CreateFlightMode(context, NewMode<MotionGameMode>("MotionGameMode"), true);
        CreateFlightMode(context, NewMode<FitFlapGameMode>("TouchGameMode"), false);
        ShowSplashscreens();

        // This key must equal the one passed to Register in CreateMenuMode, and the flight modes'
        // ExitState.GameModeName returns to it as well.
        context.GameModes.Load("MenuGameMode");
    }

    #region Data

    /// <summary>
    /// Characters and store packages, as the scene's GameDataRegisterer and package objects held them.
    /// </summary>
    void RegisterData()
    {
        GameObject holder = new GameObject("GameData");
        // While the holder is inactive, components added under it do not run Awake. So packageList
        // and each package's fields are filled before any of them wakes at the SetActive(true)
        // below.
        holder.SetActive(false);
        GameDataRegisterer registerer = holder.AddComponent<GameDataRegisterer>();
        registerer.packageList = new List<Package>();

        // Arguments in order are id, name key, sprite, max boost, hitpoints, status and coin cost.
        // Only the pig is pre-installed, at cost 0.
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
        // Runs after the holder is active, so the registerer and the packages have already woken.
        GameAchievements.Register(ServiceLocator<GameContext>.Instance.AchievementManager);
    }

    /// <summary>
    /// The CharacterData is added to the package's UnlockableContent.
    /// FitFlapGameDatasManager.RegisterCharacter casts entry 0 of that list to CharacterData, so
    /// the character has to be the first unlockable. Its SaveKey is the package id.
    /// </summary>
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
        // The package object is parented under the holder, which is still inactive, so its
        // components stay asleep until the holder is activated.
        GameObject packageObject = new GameObject(id);
        packageObject.transform.parent = holder.transform;
        T package = packageObject.AddComponent<T>();
        // The private field is looked up by name through reflection at run time. Renaming that
        // field in Package makes GetField return null, and this line then throws when it runs.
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
        // Each state gets its own child object, named after its type, under the mode. States are
        // appended to mode.states in call order.
        GameObject stateObject = new GameObject(typeof(T).Name);
        stateObject.transform.parent = mode.transform;
        T state = stateObject.AddComponent<T>();
        mode.states.Add(state);
        return state;
    }

    void CreateMenuMode(GameContext context)
    {
        FitFlapMenuGameMode menu = NewMode<FitFlapMenuGameMode>("MenuGameMode");
        // These are seven popup chances, which together add up to 0.5.
        menu.callToAction.PopupChanceDoubleFlaps = 0.05f;
        menu.callToAction.PopupChanceDoubleLooseWeight = 0.05f;
        menu.callToAction.PopupChanceRate = 0.1f;
        menu.callToAction.PopupChanceMotionPlus = 0.1f;
        menu.callToAction.PopupChanceWinFlaps = 0.05f;
        menu.callToAction.PopupChanceBuyAFriend = 0.1f;
        menu.callToAction.PopupChanceLooseWeight = 0.05f;
        AddState<MenuTitleState>(menu);
        AddState<MenuAvatarSelectionState>(menu);
        AddState<MenuLevelSelectionState>(menu);
        AddState<MenuWallOfferState>(menu);
        AddState<MenuLeaderboardState>(menu);
        AddState<MenuTutorialState>(menu);
        AddState<MenuCreditsState>(menu);
        AddState<MenuFFFBState>(menu);
        FitFlapSettingsState settings = AddState<FitFlapSettingsState>(menu);
        // Leaving language selection goes to the settings state, because that state is set as its
        // OutState.
        AddState<BKLanguageSelectionState>(menu).OutState = settings;
        AddState<BKGameSelectionState>(menu);
        AddState<BKStoreState>(menu);
        AddState<BKQuitState>(menu);
        // This array and the next pair up by index, ten ids with ten names. Id 3002 appears twice,
        // so both MenuASelectionPanel and MenuAvatarSelectionPanel belong to that state.
        int[] panelStates = { 3002, 3002, 3007, 3009, 1006, 1000, 1001, 1004, 1005, 1002 };
        string[] panels = { "MenuASelectionPanel", "MenuAvatarSelectionPanel", "MenuWallOfferPanel", "MenuLeaderboardPanel",
            "FitFlapSettingsPanel", "LanguageSelectionPanel", "GameModeSelectionPanel", "BKFBPanel", "StorePanel", "MenuCreditsPanel" };
        menu.panelStateIds.AddRange(panelStates);
        menu.panelNames.AddRange(panels);
        context.GameModes.Register(menu, "MenuGameMode");
    }

    /// <summary>
    /// A flight mode: loading → calibration, flap detection and test flight (camera) or tutorial (taps) → intro →
    /// gameplay → continue → outro → result (camera) or post-run leaderboard (taps). The header panel shows in every
    /// state after the loading, each state's own panel with it.
    /// </summary>
    void CreateFlightMode(GameContext context, FitFlapGameMode mode, bool camera)
    {
        mode.UIParallax.Layers = new List<UIParallaxLayer>();
        mode.CameraAnimator.PointsMachines = new List<MoveFromPointToPoint>();
        mode.CameraAnimator.OutroDuration = 2f;
        mode.GatesManager.GenerationPlatformNumber = 3;
        mode.GatesManager.DyingTime = 1f;
        mode.GatesManager.DyingObstaclesSpeed = 5f;
        mode.GatesManager.Generator.CurrentPattern = NewPattern(mode.GatesManager.Generator);
        mode.TombsManager.Creator.TombPrefab.AddComponent<Tomb>();
        mode.TombsManager.Creator.TombPrefab.SetActive(false);
        mode.UIParallax.Layers.Add(NewParallaxLayer(mode.UIParallax, "Background", 0.2f));
        mode.UIParallax.Layers.Add(NewParallaxLayer(mode.UIParallax, "Medground", 0.5f));
        mode.UIParallax.Layers.Add(NewParallaxLayer(mode.UIParallax, "Foreground", 1f));
        // day, dusk, night, dawn
        mode.timeCycle.colorTints = new List<Color> { Color.white, new Color(1f, 0.6f, 0.4f), new Color(0.2f, 0.2f, 0.45f), new Color(1f, 0.75f, 0.6f) };
        mode.timeCycle.foreGround = new List<Material> { Resources.Load<Material>("Foreground") };
        mode.timeCycle.medGround = new List<Material> { Resources.Load<Material>("Medground") };
        mode.timeCycle.backGround = new List<Material> { Resources.Load<Material>("Background") };
        mode.timeCycle.skyTextures = new List<Texture2D> { Resources.Load<Texture2D>("Sky") };
        mode.timeCycle.skyMat = Resources.Load<Material>("SkyMaterial");
        mode.timeCycle.astresPositions = new List<Vector3> { Vector3.zero, Vector3.up };
        mode.timeCycle.colorsCoef = new float[] { 1f, 1f, 1f };
        mode.ExitState.GameModeName = "MenuGameMode";

        // The flow holds the chained states in order. BKSettingsState is added to the mode but not
        // to the flow, so it gets no OutState and no panel entry here.
        List<AGameState> flow = new List<AGameState>();
        FitFlapLoadingState loading = AddState<FitFlapLoadingState>(mode);
        loading.panelsToLoad = new List<string> { "GameCommonPanel", "GamePlayPanel", "GameIntroPanel", "GameContinuePanel" };
        flow.Add(loading);
        if (camera)
        {
            FitFlapCalibrationState calibration = AddState<FitFlapCalibrationState>(mode);
            // There are five steps, and only the last one has a target value of 5. Index 4 at the
            // next line makes calibration start on that Flap step.
            calibration.steps = new CalibrationStep[] { NewStep(TouchZone.Inside, 0), NewStep(TouchZone.Center, 0), NewStep(TouchZone.Left, 0),
                NewStep(TouchZone.Right, 0), NewStep(TouchZone.Flap, 5) };
            calibration.startCalibrationStepIndex = 4;
            flow.Add(calibration);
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
        // Each state leads to the next one in the flow. The last state, result or leaderboard,
        // gets no OutState here.
        for (int i = 0; i + 1 < flow.Count; i++)
        {
            flow[i].OutState = flow[i + 1];
        }
        List<int> panelStates = new List<int>();
        List<string> panels = new List<string>();
        // Starting at 1 skips the loading state, so every later state is paired with
        // GameCommonPanel. The tap flow has 7 states, which gives 6 header pairs, then 3 own
        // panels and 2 final ones, 11 pairs in all. The camera flow has 9 states, giving 8 + 5 + 2
        // = 15 pairs.
        for (int i = 1; i < flow.Count; i++)
        {
            panelStates.Add(flow[i].StateId);
            panels.Add("GameCommonPanel");
        }
        // The ids and the names here pair by index, five each for the camera flow and three each
        // for taps. In the camera flow, ids 2 and 4 both show CalibrationPanel.
        int[] statePanelIds = camera ? new int[] { 2, 4, 1, 3, 5 } : new int[] { 1, 3, 5 };
        string[] statePanels = camera ? new string[] { "CalibrationPanel", "CalibrationPanel", "GameActivityEvaluationPanel", "GameIntroPanel", "GamePlayPanel" }
            : new string[] { "GameTutorialPanel", "GameIntroPanel", "GamePlayPanel" };
        panelStates.AddRange(statePanelIds);
        panels.AddRange(statePanels);
        // The last id and panel depend on the flow: 8 with GameResultPanel for the camera flow, 9
        // with GameLeaderboardPanel for taps.
        panelStates.AddRange(new int[] { 7, camera ? 8 : 9 });
        panels.AddRange(new string[] { "GameContinuePanel", camera ? "GameResultPanel" : "GameLeaderboardPanel" });
        mode.panelStateIds = panelStates.ToArray();
        mode.panelNames = panels.ToArray();
        context.GameModes.Register(mode, mode.name);
    }

    /// <summary>
    /// The difficulty of the gates: from wide, slow gates to narrow, fast ones over the first kilometre.
    /// </summary>
    Pattern NewPattern(GatesGenerator generator)
    {
        GameObject patternObject = new GameObject("MotionPattern");
        patternObject.transform.parent = generator.transform;
        MotionPattern pattern = patternObject.AddComponent<MotionPattern>();
        // Each difficulty setting comes as a start value and an end value. ResetZero is called
        // only after all of them are set.
        pattern.StartXGap = new Vector2(4f, 6f);
        pattern.EndXGap = new Vector2(2.5f, 4f);
        pattern.StartDeltaGateCenter = new Vector2(0.1f, 0.2f);
        pattern.EndDeltaGateCenter = new Vector2(0.2f, 0.4f);
        pattern.StartGateHeight = new Vector2(0.45f, 0.55f);
        pattern.EndGateHeight = new Vector2(0.35f, 0.45f);
        pattern.StartObstaclesSpeed = -5f;
        pattern.EndObstaclesSpeed = -9f;
        pattern.maxDistanceCurveDifficulty = 1000f;
        pattern.ResetZero();
        return pattern;
    }

    /// <summary>
    /// A row of scenery tiles scrolling at the given ratio of the obstacles' speed.
    /// </summary>
    UIParallaxLayer NewParallaxLayer(UIParallax parallax, string name, float speedFactor)
    {
        GameObject layerObject = new GameObject(name);
        layerObject.transform.parent = parallax.transform;
        UIParallaxLayer layer = layerObject.AddComponent<UIParallaxLayer>();
        // Only the x component carries the factor. With factors 0.2, 0.5 and 1, the background
        // moves a fifth as fast as the foreground.
        layer.SpeedFactor = new Vector2(speedFactor, 0f);
        layer.FixedSpeedFactor = true;
        layer.Size = new Vector2(8f, 10f);
        return layer;
    }

    /// <summary>
    /// A calibration step: where to stand (or, for Flap, how many flaps), held one second.
    /// </summary>
    CalibrationStep NewStep(TouchZone zone, int targetValue)
    {
        CalibrationStep step = new CalibrationStep();
        step.type = zone;
        step.targetValue = targetValue;
        return step;
    }

    #endregion

    void ShowSplashscreens()
    {
        GameObject splashObject = new GameObject("Splashscreens");
        // The parent stays inactive until Splashs is assigned and the children are set up, so the
        // Splashscreens component wakes with its array already filled.
        splashObject.SetActive(false);
        Splashscreens splashscreens = splashObject.AddComponent<Splashscreens>();
        // Shown from the last to the first: the studio's, then the game's.
        splashscreens.Splashs = new GameObject[] { new GameObject("Splash_FitFlap"), new GameObject("Splash_Studio") };
        foreach (GameObject splash in splashscreens.Splashs)
        {
            splash.transform.parent = splashObject.transform;
            // With two splashes, only index 1, Splash_Studio, starts active, and Splash_FitFlap
            // starts inactive.
            splash.SetActive(splash == splashscreens.Splashs[splashscreens.Splashs.Length - 1]);
        }
        splashObject.SetActive(true);
    }
}
