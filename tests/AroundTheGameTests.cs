/*
 * Checks what surrounds the flights, using the same Game driver: splash order, sound volumes per
 * category, the ambient loop, the camera skeleton and its preview texture, the motion home button,
 * the terms page per platform, logged ads and analytics calls, the no-network popup, the language
 * carousel, character registration and a time-span round trip. Helpers open the achievements wall
 * and press an achievement's action button, find the one active component of a type under
 * PopupManager, find the one audio source holding a clip, and clear the profile's first-launch
 * flags.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Core;
using Xunit;

/// <summary>
/// Around the game: splash screens, sound, the camera plug-in, the web view, ads and analytics, network, the
/// registered data and the widgets the screens use.
/// </summary>
public class AroundTheGameTests
{
    /// <summary>
    /// From the title to the wall of achievements, and its action button of an achievement.
    /// </summary>
    static void WallAction(string achievement)
    {
        Game.Click("Achievements");
        // The tests reach the flight modes and the terms page through an achievement's action
        // button; the half second lets the switch finish.
        Assert.True(Game.Click("Action", achievement));
        Game.Step(0.5f);
    }

    /// <summary>
    /// The source of the sound just started (a blank clip ends at the next frame).
    /// </summary>
    static AudioSource Playing(string clip)
    {
        // Single throws when no source, or more than one source, holds that clip.
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(source => source.clip != null && source.clip.name == clip);
    }

    /// <summary>
    /// A new game of a player who has seen the welcome and the wall already.
    /// </summary>
    static void StartReturningPlayer()
    {
        Game.Start();
        PlayerProfile profile = Game.Context.Profiles.GetValue();
        profile.IsFirstLaunch = false;
        profile.FirstLaunch = false;
    }

    static T Shown<T>() where T : Component
    {
        // Single throws unless exactly one active component of that type sits under PopupManager.
        return GameObject.Find("PopupManager").GetComponentsInChildren<T>(false).Single();
    }

    [Fact]
    public void SplashScreensShowInTurnThenLeaveTheTitle()
    {
        Game.Start();
        Transform splashes = GameObject.Find("Splashscreens").transform;
        // Names of the splash children that are active at the moment of the call.
        Func<string[]> shown = () => splashes.Cast<Transform>().Where(splash => splash.gameObject.activeSelf).Select(splash => splash.name).ToArray();
        Assert.Equal(new[] { "Splash_Studio" }, shown());
        // Each splash lasts about a second: after 1.05 s the second one shows, and after another
        // 1.05 s the splash object is gone and state 3001 is current.
        Game.Step(1.05f);
        Assert.Equal(new[] { "Splash_FitFlap" }, shown());
        Game.Step(1.05f);
        Assert.Null(GameObject.Find("Splashscreens"));
        Assert.Equal(3001, Game.StateId);
    }

    [Fact]
    public void SettingsSoundAndButtonSoundPlayAtTheSavedSfxVolume()
    {
        StartReturningPlayer();
        Game.Click("Settings");
        Shown<FitFlapSettingsPanel>().sfxSlider.value = 0.4f;
        // Moving the slider to 0.4 must play the settings sound at 0.4, compared to 3 decimals.
        Assert.Equal(0.4f, Playing("SettingSFX").volume, 3);

        Game.Click("Back");
        Game.Click("AvatarSelection");
        BKButton freeFlaps = Shown<BKAdsButton>();
        freeFlaps.soundToPlay = "SFX_Click";
        // SendMessage calls OnClick directly, so the click sound plays without any input, at the
        // saved 0.4.
        freeFlaps.SendMessage("OnClick");
        Assert.Equal(0.4f, Playing("SFX_Click").volume, 3);
    }

    [Fact]
    public void VolumeIsKeptPerCategoryAndFollowedByThePlayingSounds()
    {
        Game.Start();
        Game.Context.AudioSettings.MusicVolume = 0.2f;
        Game.Context.AudioSettings.SfxVolume = 0.6f;
        int music = Game.Context.SoundManager.PlayMusic("MUS_Menu", true, 1f);
        Game.Context.SoundManager.StartSound("SFX_Birds", true, false, 0.5f);
        Assert.Equal(0.2f, Playing("MUS_Menu").volume, 3);
        // Each sound plays at its own volume times its category volume: music 1 × 0.2 = 0.2, birds
        // 0.5 × 0.6 = 0.3. Raising music to 1 changes only the music source.
        Assert.Equal(0.3f, Playing("SFX_Birds").volume, 3);

        Game.Context.AudioSettings.MusicVolume = 1f;
        Assert.Equal(1f, Playing("MUS_Menu").volume, 3);
        Assert.Equal(0.3f, Playing("SFX_Birds").volume, 3);
        Assert.True(Game.Context.SoundManager.StopMusic(music));
        // Stopping by the same id works once; the second call finds nothing.
        Assert.False(Game.Context.SoundManager.StopMusic(music));

        Game.Start(true);
        Assert.Equal(1f, Game.Context.SoundManager.GetVolume(AudioCategory.Music));
        Assert.Equal(0.6f, Game.Context.SoundManager.GetVolume(AudioCategory.Sfx), 3);
    }

    [Fact]
    public void TheFlightsAmbientLoopPlaysInFlightAndStopsWithIt()
    {
        Game.Start();
        WallAction("TouchScoreAchievement");
        Game.Click("Next");
        // Taps up to 30 times, 0.3 s apart, until flight state 5.
        for (int i = 0; i < 30 && Game.StateId != 5; i++)
        {
            Host.Tap();
            Game.Step(0.3f);
        }
        Game.Step(1f);
        Assert.True(Playing("SFX_Birds").isPlaying);

        Game.Click("Home");
        Game.Step(1f);
        Assert.Equal("MenuGameMode", Game.ModeName);
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name == "SFX_Birds");
    }

    [Fact]
    public void MotionModeRunsTheCameraWithItsPreviewAndHomeStopsIt()
    {
        Game.Start();
        WallAction("FlapScoreAchievement");
        Assert.Equal("MotionGameMode", Game.ModeName);
        Assert.True(MotionSkeleton.isActive());
        Texture2D preview = MotionSkeleton.GetPreviewTexture();
        // The camera preview is 160 by 120.
        Assert.Equal(160, preview.width);
        Assert.Equal(120, preview.height);
        Texture2D shown = preview;
        MotionSkeleton.OnPreviewTextureChanged = texture => shown = texture;
        // A pause and resume must replace the preview texture and pass the new one to the
        // callback, and the getter must return that same new texture.
        Host.SendApplicationPause(true);
        Host.SendApplicationPause(false);
        // Cleared so later code doesn't keep writing to this local.
        MotionSkeleton.OnPreviewTextureChanged = null;
        Assert.False(ReferenceEquals(preview, shown));
        Assert.True(ReferenceEquals(MotionSkeleton.GetPreviewTexture(), shown));

        Game.Click("Home");
        Assert.Equal("MenuGameMode", Game.ModeName);
        Assert.False(MotionSkeleton.isActive());
    }

    /// <summary>
    /// The right hand waves for two seconds at (x, y) of the camera picture.
    /// </summary>
    static void Wave(float x, float y)
    {
        for (int i = 0; i < 60; i++)
        {
            // The left hand stays at (0.35, 0.4), and the right hand moves 0.04 either side of x
            // on alternate frames.
            SkeletonMotionDevice.SetHands(0.35f, 0.4f, x + (i % 2 == 0 ? 0.04f : -0.04f), y);
            Game.Step();
        }
    }

    [Theory]
    [InlineData(0.1f, 0.9f, false, "MenuGameMode")]
    [InlineData(0.1f, 0.9f, true, "MenuGameMode")]
    [InlineData(0.65f, 0.6f, false, "MotionGameMode")]
    public void TheHomeButtonIsChargedByMovementInsideItsZoneOnlyAlsoAfterAPause(float x, float y, bool pauseFirst, string mode)
    {
        Game.Start();
        WallAction("FlapScoreAchievement");
        Game.Step(1f);
        if (pauseFirst)
        {
            Host.SendApplicationPause(true);
            Assert.False(MotionSkeleton.isActive());
            Host.SendApplicationPause(false);
        }
        Wave(x, y);
        // The right hand moves off the wave point before the mode is checked.
        SkeletonMotionDevice.SetHands(0.35f, 0.4f, 0.65f, 0.4f);
        // Waving at (0.1, 0.9), with or without a pause first, must return to the menu; waving at
        // (0.65, 0.6) must leave the motion mode running.
        Assert.Equal(mode, Game.ModeName);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, "http://www.studio.example/fitflap/terms-android")]
    [InlineData(RuntimePlatform.IPhonePlayer, "http://www.studio.example/fitflap/terms-apple")]
    [InlineData(RuntimePlatform.WindowsEditor, "http://www.studio.example/fitflap/terms")]
    public void TermsOfServiceOpenInTheWebViewWithThePlatformsPage(RuntimePlatform platform, string url)
    {
        Game.Start();
        // The platform is set before the wall action, so the page is chosen for it; both events
        // carry the page in stringParameter.
        Application.platform = platform;
        string started = null, loaded = null;
        Game.Context.EventManager.Subscribe("WVStarting", page => started = page.stringParameter);
        Game.Context.EventManager.Subscribe("WVLoadFinish", page => loaded = page.stringParameter);
        WallAction("ReadTOS");
        Assert.Equal(1006, Game.StateId);
        BKWebViewPanel webView = Shown<BKWebViewPanel>();
        Assert.True(webView.Visible);
        Assert.Equal(url, webView.Url);
        Assert.Equal(url, started);
        Assert.Equal(url, loaded);

        // CarouselNext hides this web view and shows the other web view component.
        Game.Click("CarouselNext");
        Assert.False(webView.Visible);
        Assert.True(Shown<MellatroWebView>().Visible);
    }

    [Fact]
    public void AdsAndAnalyticsLogWhatIsAsked()
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured, and the finally restores the console even if a step throws.
        Console.SetOut(log);
        try
        {
            StartReturningPlayer();
            Game.Click("Achievements");
            Game.Click("MoreFlaps");
            Game.Click("Settings");
            Game.Step(0.5f);
        }
        finally
        {
            Console.SetOut(console);
        }
        // Each check looks for a substring anywhere in the captured log.
        Assert.Contains("[Upsight] init", log.ToString());
        Assert.Contains("[Flurry] Dry_entering_settings", log.ToString());
        Assert.Contains("[Upsight] reportCustomEvent {access_settings=1}", log.ToString());
        Assert.Contains("[Upsight] sendContentRequest placement=more_flaps", log.ToString());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheAdsButtonShowsTheNoNetworkPopupWhenOfflineEachTime(bool online)
    {
        StartReturningPlayer();
        Game.Click("AvatarSelection");
        Game.Context.Connectivity.HasNetwork = online;
        int sent = 0;
        Game.Context.EventManager.Subscribe("FreeFlaps", parameter => sent++);
        BKAdsButton freeFlaps = Shown<BKAdsButton>();
        for (int i = 0; i < 2; i++)
        {
            // DidTrigger is reset each time so the button reacts twice. Offline shows the popup
            // each time and sends no FreeFlaps; online sends both.
            freeFlaps.DidTrigger = false;
            freeFlaps.SendMessage("OnClick");
            Game.Step(0.5f);
            Assert.Equal(!online, Game.ShownPanels().Contains("NoNetworkPopup"));
            Game.Context.panelManager.HidePanel("NoNetworkPopup");
            Game.Step(0.5f);
        }
        Assert.Equal(online ? 2 : 0, sent);
    }

    [Theory]
    [InlineData("LanguageSelectionButton0")]
    [InlineData("InputPanel")]
    public void DraggingTheLanguageCarouselMovesToTheNextLanguage(string dragged)
    {
        StartReturningPlayer();
        Game.Click("Settings");
        Game.Click("ChangeLanguage");
        Assert.Equal(1000, Game.StateId);
        LanguageSelectionPanel carousel = Shown<LanguageSelectionPanel>();
        string before = carousel.Buttons[1].sprite.spriteName;
        // Drags from either the first button or the input panel: press, drag 400 to the left,
        // release. Two seconds later the middle button's sprite must have changed.
        GameObject zone = carousel.GetComponentsInChildren<Transform>().First(child => child.name == dragged).gameObject;
        zone.SendMessage("OnPress", true);
        zone.SendMessage("OnDrag", new Vector2(-400f, 0f));
        Game.Step();
        zone.SendMessage("OnPress", false);
        Game.Step(2f);
        Assert.NotEqual(before, carousel.Buttons[1].sprite.spriteName);
    }

    [Fact]
    public void TheStartRegistersThePackagesCharactersUnderTheirNames()
    {
        Game.Start();
        // The characters are registered in the order pig, turtle, fish, and each one's SaveKey
        // equals its dictionary key.
        Assert.Equal(new[] { "pig", "turtle", "fish" }, Game.Context.FitFlapGameDatasManager.Characters.Keys);
        Assert.All(Game.Context.FitFlapGameDatasManager.Characters, entry => Assert.Equal(entry.Key, entry.Value.SaveKey));
    }

    [Fact]
    public void ATimeSpanKeepsItsDays()
    {
        // 30.5 hours is 1 day and 6.5 hours, so the round trip only matches if the day part is
        // kept.
        Assert.Equal(TimeSpan.FromHours(30.5), SerializableTimeSpan.ToTimeSpan(new SerializableTimeSpan(TimeSpan.FromHours(30.5))));
    }
}
