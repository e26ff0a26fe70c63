/*
 * Drives a fresh game through mode loading, calibration, warm-up, tutorial, test flight, intro and
 * countdown, and checks each step through state ids, shown panels, instruction texts and fired
 * events. Every test begins with Begin, which stops any camera left active, poses the fake
 * skeleton at rest and starts the game. The helpers then feed poses to SkeletonMotionDevice and
 * advance time with Game.Step. Stand and Flap are the only ways the player moves, so the timing of
 * a step is the number of frames they run. PassCalibration builds on PassBodySteps, which builds
 * on Flap and Stand.
 */
using UnityEngine;
using Core;
using Xunit;

/// <summary>
/// From the choice of a mode to the flight — camera input, loading, calibration, warm-up, tutorial, test
/// flight and intro.
/// </summary>
public class FlightStartTests : System.IDisposable
{
    /// <summary>
    /// The camera stand-in is one for the whole test run: stopped after each test.
    /// </summary>
    public void Dispose()
    {
        // xUnit makes a new instance for each test and calls Dispose after each one, so a camera
        // started in one test does not carry over to the next.
        StopCamera();
    }

    static void StopCamera()
    {
        // Stop is only called while the skeleton is active, so this helper can also run before any
        // mode has started the camera.
        if (MotionSkeleton.isActive())
        {
            MotionSkeleton.Stop();
        }
    }

    /// <summary>
    /// A new game with the player standing still in the middle of the camera picture, arms down; then the mode, if
    /// any, loaded and its loading state passed.
    /// </summary>
    static void Begin(string mode = null)
    {
        // The camera is stopped before the pose is set and the game is started, so a camera still
        // running from an earlier test cannot feed this one.
        StopCamera();
        // Body x 0.5 is the position the calibration accepts as the centre, and hands at 0.4 sit
        // near the 0.35 from which every Flap beat starts.
        SkeletonMotionDevice.SetBody(0.5f);
        SkeletonMotionDevice.SetHead(0.5f, 0.75f);
        SkeletonMotionDevice.SetHands(0.35f, 0.4f, 0.65f, 0.4f);
        Game.Start();
        if (mode != null)
        {
            // The 0.3 s step is about nine frames of Game.Frame. TheCalibrationAsks… expects state
            // 2 right after it.
            Game.Context.GameModes.Load(mode);
            Game.Step(0.3f);
        }
    }

    static void Stand(float x, float seconds)
    {
        // The body position is held for the whole duration. The calibration steps are passed with
        // 1.2 s, which is about 36 frames.
        SkeletonMotionDevice.SetBody(x);
        Game.Step(seconds);
    }

    /// <summary>
    /// n beats of both arms, as the example's flap: hands from 0.35 up to top and down again in 20 frames.
    /// </summary>
    static void Flap(int n, float top = 0.85f)
    {
        // Each beat is 20 frames, two-thirds of a second. With k = i % 20, the hands rise a tenth
        // of the span per frame for k 0 to 10 and fall back for k 11 to 19. With top 0.85: k = 0
        // gives 0.35, k = 5 gives 0.6, k = 10 gives 0.85 and k = 19 gives 0.4.
        for (int i = 0; i < n * 20; i++)
        {
            float height = 0.35f + (top - 0.35f) * (i % 20 < 10 ? i % 20 : 20 - i % 20) / 10f;
            // Both hands get the same height, at x 0.35 and 0.65 on either side of the centre.
            SkeletonMotionDevice.SetHands(0.35f, height, 0.65f, height);
            Game.Step();
        }
    }

    /// <summary>Inside (arms beating in the frame), centre, left, right.</summary>
    static void PassBodySteps()
    {
        Flap(2);
        Stand(0.5f, 1.2f);
        Stand(0.1f, 1.2f);
        Stand(0.9f, 1.2f);
    }

    static void PassCalibration()
    {
        PassBodySteps();
        // Five full beats fill the flap step, and the last 1.2 s at the centre let it finish,
        // after which the tests expect state 1.
        Flap(5);
        Stand(0.5f, 1.2f);
    }

    static GameCalibrationPanel CalibrationPanel
    {
        // The cast throws if the panel under this name has another type.
        get { return (GameCalibrationPanel)Game.Context.panelManager.GetPanel("CalibrationPanel"); }
    }

    static FitFlapGameMode Mode
    {
        // This is read anew on each access, so after a Load it returns the mode that is now
        // current.
        get { return Game.Context.GameModes.GetCurrent<FitFlapGameMode>(); }
    }

    static string Text(string key)
    {
        return Localization.Get(key);
    }

    [Fact]
    public void TheCameraModeReadsThePlayerAndATapIsTheTouchModesFlap()
    {
        Begin("MotionGameMode");
        InputManager input = Game.Context.inputManager;
        float speed = 0f, height = 0f;
        // Mathf.Max keeps the largest value seen across all events, so a later, lower value from
        // the same flap does not hide the peak.
        Game.Context.EventManager.Subscribe("ChangeVerticalSpeed", p => speed = Mathf.Max(speed, float.Parse(p.stringParameter)));
        Game.Context.EventManager.Subscribe("ChangeVerticalPosition", p => height = Mathf.Max(height, float.Parse(p.stringParameter)));

        // After 0.5 s at x 0.2, the horizontal action reads the body position, and arms at rest
        // must give no vertical speed yet.
        Stand(0.2f, 0.5f);
        Assert.Equal(0.2f, input.GetActionValue(EInputAction.Horizontal), 3);
        Assert.Equal(0f, speed);
        Flap(1);
        // One 20-frame beat must push the recorded speed past 0.8 and the height past 0.9. The
        // message shows both values on failure.
        Assert.True(speed > 0.8f && height > 0.9f, speed + " " + height);

        // In the touch mode the camera is stopped, so arm movement no longer counts. Only CastTap
        // gives a flap, with a speed of exactly 1.
        Game.Context.GameModes.Load("TouchGameMode");
        Game.Step(0.3f);
        Assert.False(MotionSkeleton.isActive());
        speed = 0f;
        Flap(1);
        Assert.Equal(0f, speed);
        Mode.CastTap();
        Assert.Equal(1f, speed);
    }

    [Fact]
    public void InTheCameraModeAButtonIsPressedByMovingOverIt()
    {
        Begin("MotionGameMode");
        int presses = 0;
        Game.Context.EventManager.Subscribe("Pressed", p => presses++);
        GameObject buttonObject = new GameObject("RumbleButton");
        // The object stays inactive until the key, behaviour and position are set, so the
        // component's Awake and OnEnable run with all of them in place.
        buttonObject.SetActive(false);
        BKButton button = buttonObject.AddComponent<BKButton>();
        button.eventKey = "Pressed";
        button.behaviour = BKButton.EButtonBehaviour.RumbleOnly;
        // The x of 0.65 is the right hand's x. The hands rest at 0.4 and reach 0.85 during a beat,
        // so only a flap carries that hand past y 0.6.
        buttonObject.transform.position = new Vector3(0.65f, 0.6f, 0f);
        buttonObject.SetActive(true);

        Game.Step(2f);
        Assert.Equal(0, presses);
        // Paused, the button charges in real time: one beat is not enough.
        Time.timeScale = 0f;
        Flap(1);
        Assert.Equal(0, presses);
        Time.timeScale = 1f;
        // Back at normal time, three beats must press the button exactly once.
        Flap(3);
        Assert.Equal(1, presses);
    }

    [Fact]
    public void TheTouchModeLoadsUnderItsTipThenShowsTheTutorialWithTheAvatar()
    {
        Begin();
        Game.Context.GameModes.Load("TouchGameMode");
        // One frame after Load, the mode is in state 2009, with the tip overlay showing the touch
        // mode's tutorial text.
        Game.Step();
        Assert.Equal(2009, Game.StateId);
        TipsLoadingScreen overlay = (TipsLoadingScreen)Game.Context.panelManager.ddolOverlay;
        Assert.Contains("TipsLoadingScreen", Game.ShownPanels());
        Assert.Equal(Text("HUD_TOUCHGAMEMODE_TUTO_DESC"), overlay.tutoLabel.text);

        // One second later, the mode is in state 1 with the common and tutorial panels, and the
        // avatar's life count equals the current character's hitpoints.
        Game.Step(1f);
        Assert.Equal(1, Game.StateId);
        Assert.DoesNotContain("TipsLoadingScreen", Game.ShownPanels());
        Assert.Contains("GameCommonPanel", Game.ShownPanels());
        Assert.Contains("GameTutorialPanel", Game.ShownPanels());
        Assert.Equal(Game.Context.PlayerCharacter.GetCurrentCharacter().TotalHitpoints, Mode.AvatarControl.LifeNumber);
    }

    [Fact]
    public void TheCalibrationAsksInsideCenterLeftRightAndFiveFlapsThenSavesTheActivity()
    {
        Begin("MotionGameMode");
        Assert.Equal(2, Game.StateId);
        Assert.Contains("CalibrationPanel", Game.ShownPanels());
        Assert.Equal(Text("GAME_CALIBRATION_INSIDE"), CalibrationPanel.instructionLabel.text);
        Flap(2);
        Assert.Equal(Text("GAME_CALIBRATION_CENTER"), CalibrationPanel.instructionLabel.text);
        Stand(0.5f, 1.2f);
        Assert.Equal(Text("GAME_CALIBRATION_LEFT"), CalibrationPanel.instructionLabel.text);
        Stand(0.1f, 1.2f);
        Assert.Equal(Text("GAME_CALIBRATION_RIGHT"), CalibrationPanel.instructionLabel.text);
        Stand(0.9f, 1.2f);
        Assert.Equal(Text("GAME_CALIBRATION_FLAP"), CalibrationPanel.instructionLabel.text);
        // Five counted flaps show as the sprite name Texte_5. After 1.2 s more, the mode reaches
        // state 1 and the profile holds a positive activity level.
        Flap(5);
        Assert.Equal("Texte_5", CalibrationPanel.flapCountSprite.spriteName);
        Game.Step(1.2f);
        Assert.Equal(1, Game.StateId);
        Assert.True(Game.Context.Profiles.GetValue().activityLevel > 0f);
    }

    [Fact]
    public void TheWarmUpWaitsForRealFlapsThenLeavesForTheTestFlight()
    {
        Begin("MotionGameMode");
        PassCalibration();
        Assert.Equal(1, Game.StateId);
        Assert.Contains("GameActivityEvaluationPanel", Game.ShownPanels());
        // Five seconds standing still keep the mode in state 1. Only five beats followed by two
        // seconds move it to state 4.
        Game.Step(5f);
        Assert.Equal(1, Game.StateId);
        Flap(5);
        Game.Step(2f);
        Assert.Equal(4, Game.StateId);
    }

    [Theory]
    [InlineData(0.8f, true)]
    [InlineData(0.3f, false)]
    public void TheTutorialWarnsAHeavyAnimalAndWaitsForNext(float weightRatio, bool warning)
    {
        Begin();
        // The weight ratio is set before the mode loads. A ratio of 0.8 shows the warning in the
        // tutorial and 0.3 hides it.
        Game.Context.PlayerCharacter.GetCurrentCharacter().WeightRatio = weightRatio;
        Game.Context.GameModes.Load("TouchGameMode");
        Game.Step(3f);
        Assert.Equal(1, Game.StateId);
        GameTutorialPanel panel = (GameTutorialPanel)Game.Context.panelManager.GetPanel("GameTutorialPanel");
        Assert.Equal(warning, panel.weightWarning.activeSelf);
        // Click is true only if a listener handles Next, and Next leads to state 3.
        Assert.True(Game.Click("Next"));
        Assert.Equal(3, Game.StateId);
    }

    [Fact]
    public void TheTestFlightFliesOnTheFlapsAndWaitsWhileTheArmsLeaveThePicture()
    {
        Begin("MotionGameMode");
        PassCalibration();
        // The loop runs at most ten beats and stops as soon as state 4 is reached, so a missed
        // transition fails on the assertions below.
        for (int i = 0; i < 10 && Game.StateId != 4; i++)
        {
            Flap(1);
        }
        Assert.Contains("CalibrationPanel", Game.ShownPanels());
        // Hand heights above 1 and below 0 lie outside the picture. In both cases four seconds
        // pass without leaving state 4, and each shows its own hint: GoBack for above, ComeCloser
        // for below.
        SkeletonMotionDevice.SetHands(0.35f, 1.2f, 0.65f, 1.2f);
        Game.Step(4f);
        Assert.Equal(4, Game.StateId);
        Assert.True(CalibrationPanel.GoBack.activeSelf);
        SkeletonMotionDevice.SetHands(0.35f, -0.2f, 0.65f, -0.2f);
        Game.Step(4f);
        Assert.Equal(4, Game.StateId);
        Assert.True(CalibrationPanel.ComeCloser.activeSelf);

        // The local y is read before the flap. One beat with the hands back in the picture must
        // raise the avatar and hide both hints, and four more beats lead to state 3.
        float ground = Mode.AvatarControl.transform.localPosition.y;
        Flap(1);
        Assert.True(Mode.AvatarControl.transform.localPosition.y > ground);
        Assert.False(CalibrationPanel.GoBack.activeSelf || CalibrationPanel.ComeCloser.activeSelf);
        Flap(4);
        Assert.Equal(3, Game.StateId);
    }

    [Fact]
    public void SkipEndsTheTestFlightAtOnce()
    {
        Begin("MotionGameMode");
        // This jumps straight to state 4 without calibration. One frame is stepped before the
        // click, which only returns true if something listens to Skip.
        Mode.SwitchState(4);
        Game.Step();
        Assert.True(Game.Click("Skip"));
        Assert.Equal(3, Game.StateId);
    }

    [Fact]
    public void TheIntroRunsUpTheBoostWithItsSliderThenTheFlightStarts()
    {
        Begin();
        Game.Context.PlayerCharacter.GetCurrentCharacter().WeightRatio = 0.5f;
        Game.Context.GameModes.Load("TouchGameMode");
        Game.Step(0.3f);
        Game.Click("Next");
        Assert.Equal(3, Game.StateId);
        Assert.Contains("GameIntroPanel", Game.ShownPanels());
        // During the intro the parallax scrolls at -20 on x, and the boost label reads 500 m.
        Assert.Equal(-20f, Mode.UIParallax.ScrollingSpeed.x, 3);
        GameIntroPanel panel = (GameIntroPanel)Game.Context.panelManager.GetPanel("GameIntroPanel");
        Assert.Equal("500 m", panel.boostLabel.text);

        // After 2 s the score lies between 200 and 300 and the slider between 0.2 and 0.3. After
        // 2.1 s more, the mode is in state 5.
        Game.Step(2f);
        Assert.InRange(Mode.Score, 200f, 300f);
        Assert.InRange(panel.boostSlider.value, 0.2f, 0.3f);
        Game.Step(2.1f);
        Assert.Equal(5, Game.StateId);
    }

    [Theory]
    [InlineData(0.85f, 5, 1)]
    [InlineData(0.6f, 0, 2)]
    public void OnlyAFullBeatOfTheArmsCountsAsACalibrationFlap(float top, int counted, int stateAfter)
    {
        Begin("MotionGameMode");
        PassBodySteps();
        // The sprite name is reset to Texte_0, so a count of zero shows as that name.
        CalibrationPanel.flapCountSprite.spriteName = "Texte_0";
        // A peak of 0.85 is a full beat: it counts five and leads to state 1. A peak of 0.6,
        // halfway up from rest, counts none and leaves the mode in state 2.
        Flap(5, top);
        Assert.Equal("Texte_" + counted, CalibrationPanel.flapCountSprite.spriteName);
        Game.Step(1.2f);
        Assert.Equal(stateAfter, Game.StateId);
    }

    [Theory]
    [InlineData(0.85f, "GAME_CALIBRATION_CENTER")]
    [InlineData(1f, "GAME_CALIBRATION_INSIDE")]
    public void InsideWantsMovementInTheTargetsAndNoneAtTheEdges(float top, string next)
    {
        Begin("MotionGameMode");
        // Three beats peaking at 0.85 pass the inside step. Peaking at 1, the edge of the picture,
        // the instruction stays on INSIDE.
        Flap(3, top);
        Assert.Equal(Text(next), CalibrationPanel.instructionLabel.text);
    }

    [Fact]
    public void ACalibrationStepFailsBackToTheFirstStepAndPassesAgain()
    {
        Begin("MotionGameMode");
        FeedbackManager feedback = Game.Context.panelManager.fitFlapBackgroundHolder.feedbackBorder;
        Flap(2);
        // Two seconds at x 0.9 during the centre step give Bad feedback, and the instruction stays
        // on the centre.
        Stand(0.9f, 2f);
        Assert.Equal(FeedbackManager.EFeedback.Bad, feedback.lastFeedback);
        Assert.Equal(Text("GAME_CALIBRATION_CENTER"), CalibrationPanel.instructionLabel.text);
        // Back at the centre, 0.5 s gives Good feedback, and 0.7 s more (1.2 s in all) completes
        // the step.
        Stand(0.5f, 0.5f);
        Assert.Equal(FeedbackManager.EFeedback.Good, feedback.lastFeedback);
        Game.Step(0.7f);
        Assert.Equal(Text("GAME_CALIBRATION_LEFT"), CalibrationPanel.instructionLabel.text);

        // During the left step, 5.3 s without moving send the calibration back to its first
        // instruction. From there it passes again up to the right step.
        Game.Step(5.3f);
        Assert.Equal(Text("GAME_CALIBRATION_INSIDE"), CalibrationPanel.instructionLabel.text);
        Flap(2);
        Stand(0.5f, 1.2f);
        Stand(0.1f, 1.2f);
        Assert.Equal(Text("GAME_CALIBRATION_RIGHT"), CalibrationPanel.instructionLabel.text);
    }

    [Fact]
    public void ASecondRunStartsFromTheBeginning()
    {
        Begin("MotionGameMode");
        PassCalibration();
        // Five beats and five seconds after calibration reach state 3, where Home goes back to the
        // menu mode.
        Flap(5);
        Game.Step(5f);
        Assert.Equal(3, Game.StateId);
        Assert.True(Game.Click("Home"));
        Assert.Equal("MenuGameMode", Game.ModeName);

        // Loading the motion mode again restarts calibration from its first instruction. The
        // warm-up in state 1 and the move to state 4 then follow as in the first run.
        Game.Context.GameModes.Load("MotionGameMode");
        Game.Step(0.3f);
        Assert.Equal(Text("GAME_CALIBRATION_INSIDE"), CalibrationPanel.instructionLabel.text);
        PassCalibration();
        Game.Step(3f);
        Assert.Equal(1, Game.StateId);
        Flap(5);
        Game.Step(1.6f);
        Assert.Equal(4, Game.StateId);

        // The touch mode is loaded, left through Next and loaded again, and after two seconds it
        // is back in state 1.
        Game.Context.GameModes.Load("TouchGameMode");
        Game.Step(0.3f);
        Game.Click("Next");
        Game.Context.GameModes.Load("TouchGameMode");
        Game.Step(2f);
        Assert.Equal(1, Game.StateId);
    }

    [Fact]
    public void TheCountdownShowsThreeTwoOneThenGo()
    {
        Begin("TouchGameMode");
        // The countdown state is built by hand, with two label colours and state 3 as its out
        // state. It is added to the mode's states before switching to its id, 2002.
        CountdownState countdown = new GameObject("CountdownState").AddComponent<CountdownState>();
        countdown.colorLerp = new Color[] { Color.white, Color.red };
        countdown.OutState = Mode.GetState(3);
        Mode.states.Add(countdown);
        Mode.SwitchState(2002);
        CountdownLabelPanel panel = (CountdownLabelPanel)Game.Context.panelManager.GetPanel("CountdownPanel");
        string shown = "";
        // Each pass reads the label 0.5 s into a 0.95 s window, at about 0.5, 1.45, 2.4 and 3.35
        // s.
        for (int i = 0; i < 4; i++)
        {
            Game.Step(0.5f);
            shown += panel.countLabel.text + " ";
            Game.Step(0.45f);
        }
        Assert.Equal("3 2 1 " + Text("GAME_GO_HUD") + " ", shown);
        // At about 4.1 s the countdown has handed over to state 3.
        Game.Step(0.3f);
        Assert.Equal(3, Game.StateId);
    }
}
