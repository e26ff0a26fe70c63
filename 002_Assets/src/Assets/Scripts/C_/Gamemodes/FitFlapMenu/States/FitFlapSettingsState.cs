/*
 * Runs the settings screen: on entry it copies the stored music and sfx volumes and the profile's
 * flap strength onto the panel sliders and labels, then reacts to panel events while the state is
 * active. Volume changes are written to the audio settings immediately. Flap strength is read back
 * from its slider only in ExitState, which then saves the profiles. A cooldown counted down in
 * UpdateState limits how often the sfx preview sound plays while the slider moves.
 */
using UnityEngine;

internal class FitFlapSettingsState : BKMenuState
{
    private FitFlapSettingsPanel settingsPanel;

    private Core.PlayerProfile playerProfile;

    /// <summary>
    /// Minimum number of seconds between two sfx preview sounds; sfxCooldown holds the time left,
    /// and a sound may play once it is zero or below.
    /// </summary>
    private static float sfxCooldownDuration = 0.3f;

    private float sfxCooldown;

    public FitFlapSettingsState()
    {
    }

    /// <summary>
    /// Matches the 1006 that AFitFlapMenuState.UpdateState returns for a settings request.
    /// </summary>
    internal override int StateId => 1006;

    internal override void EnterState()
    {
        base.EnterState();
        settingsPanel = Core.ServiceLocator<Core.GameContext>.Instance.panelManager.GetPanelInstancesOfType<FitFlapSettingsPanel>()[0];
        playerProfile = Core.ServiceLocator<Core.GameContext>.Instance.Profiles.GetValue();
        settingsPanel.musicSlider.value = Core.ServiceLocator<Core.GameContext>.Instance.AudioSettings.MusicVolume;
        settingsPanel.sfxSlider.value = Core.ServiceLocator<Core.GameContext>.Instance.AudioSettings.SfxVolume;
        // Reset on entry so the first sfx change after opening plays its sound.
        sfxCooldown = 0f;
        // Profile flap strength spans 0.5 to 1.0 and the slider spans 0 to 1; for example, a
        // strength of 0.75 gives (0.75 - 0.5) * 2 = 0.5, and any value at or below 0.5 clamps to
        // 0.
        settingsPanel.flapStrengthSlider.value = Mathf.Clamp01((playerProfile.FlapStrength - 0.5f) * 2f);
        settingsPanel.sfxLabel.text = Mathf.RoundToInt(settingsPanel.sfxSlider.value * 100f) + "%";
        settingsPanel.musicLabel.text = Mathf.RoundToInt(settingsPanel.musicSlider.value * 100f) + "%";
        // This label shows the profile value itself, so a strength of 0.75 reads 75%, not the
        // slider's 50%.
        settingsPanel.flapStrengthLabel.text = Mathf.RoundToInt(playerProfile.FlapStrength * 100f) + "%";
        FitFlapMenuGameMode menuGameMode = this.gameMode as FitFlapMenuGameMode;
        // When the menu game mode's next action is Settings, the terms entry is opened directly:
        // its achievement is unlocked and a click on its button is simulated.
        if (menuGameMode.nextAction == Core.MenuItem.Settings)
        {
            OnTosSelected(null);
            settingsPanel.tosButton.SimulateClick();
        }

        FlurryController.LogDryEvent("Dry_entering_settings");
    }

    internal override int UpdateState()
    {
        // Counts the cooldown down by frame time; it may go slightly negative, which
        // OnSfxVolumeChanged treats the same as zero.
        if (sfxCooldown > 0f)
        {
            sfxCooldown -= Time.deltaTime;
        }

        return base.UpdateState();
    }

    internal override void ExitState()
    {
        base.ExitState();
        // Inverse of the mapping in EnterState: a slider value of 0.5 gives 0.5 + 0.25 = 0.75.
        // Save is called after this write so the saved profile includes the new strength.
        playerProfile.FlapStrength = 0.5f + settingsPanel.flapStrengthSlider.value * 0.5f;
        Core.ServiceLocator<Core.GameContext>.Instance.Profiles.Save();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("ChangeLanguage", OnChangeLanguage);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe(BKEventType.RestorePurchase, OnRestorePurchaseSettings);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe(BKEventType.CarouselPrevious, OnCarouselPrevious);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe(BKEventType.CarouselNext, OnCarouselNext);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("TosSelected", OnTosSelected);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("MoreGamesSelected", OnMoreGamesSelected);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("CreditsSelected", OnCreditsSelected);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("SettingsSelected", OnSettingsSelected);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("VolumeMusChanged", OnMusicVolumeChanged);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("VolumeSfxChanged", OnSfxVolumeChanged);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Subscribe("ChangePreviewMode", OnChangePreviewMode);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("ChangeLanguage", OnChangeLanguage);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe(BKEventType.RestorePurchase, OnRestorePurchaseSettings);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe(BKEventType.CarouselPrevious, OnCarouselPrevious);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe(BKEventType.CarouselNext, OnCarouselNext);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("TosSelected", OnTosSelected);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("MoreGamesSelected", OnMoreGamesSelected);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("CreditsSelected", OnCreditsSelected);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("SettingsSelected", OnSettingsSelected);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("VolumeMusChanged", OnMusicVolumeChanged);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("VolumeSfxChanged", OnSfxVolumeChanged);
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.Unsubscribe("ChangePreviewMode", OnChangePreviewMode);
    }

    internal void OnMusicVolumeChanged(BKEventParameter parameter)
    {
        UISlider slider = parameter.sender as UISlider;
        Core.ServiceLocator<Core.GameContext>.Instance.AudioSettings.MusicVolume = slider.value;
        settingsPanel.musicLabel.text = Mathf.RoundToInt(slider.value * 100f) + "%";
    }

    internal void OnSfxVolumeChanged(BKEventParameter parameter)
    {
        UISlider slider = parameter.sender as UISlider;
        Core.ServiceLocator<Core.GameContext>.Instance.AudioSettings.SfxVolume = slider.value;
        settingsPanel.sfxLabel.text = Mathf.RoundToInt(slider.value * 100f) + "%";
        // The volume and label update on every change, but the preview sound is skipped while the
        // cooldown runs, so a continuous drag plays it at most once every 0.3 seconds.
        if (sfxCooldown > 0f)
        {
            return;
        }

        sfxCooldown = sfxCooldownDuration;
        int soundId = Core.ServiceLocator<Core.GameContext>.Instance.SoundManager.StartSound("SettingSFX", 1f);
    }

    internal void OnTosSelected(BKEventParameter parameter)
    {
        bool unlocked = Core.ServiceLocator<Core.GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.ReadTOS);
    }

    internal void OnCreditsSelected(BKEventParameter parameter)
    {
        // 1002 is the same id that AFitFlapMenuState returns for a credits request.
        GoToState(1002);
    }

    internal void OnMoreGamesSelected(BKEventParameter parameter)
    {
    }

    internal void OnSettingsSelected(BKEventParameter parameter)
    {
    }

    internal void OnChangePreviewMode(BKEventParameter parameter)
    {
        // The mirror setting is flipped on the profile object only; ExitState later saves the
        // profiles.
        playerProfile.mirrorPreview = !playerProfile.mirrorPreview;
        settingsPanel.SetMirrorIcon(playerProfile.mirrorPreview);
    }

    internal void OnChangeLanguage(BKEventParameter parameter)
    {
        GoToState(1000);
    }

    internal void OnRestorePurchaseSettings(BKEventParameter parameter)
    {
        Core.ServiceLocator<Core.GameContext>.Instance.StoreDatasManager.RestorePurchase();
    }

    internal virtual void OnCarouselPrevious(BKEventParameter parameter)
    {
        settingsPanel.ScrollPrevious();
        // PackageUpdated is fired after scrolling in either direction.
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.FireEvent(BKEventType.PackageUpdated);
    }

    internal virtual void OnCarouselNext(BKEventParameter parameter)
    {
        settingsPanel.ScrollNext();
        Core.ServiceLocator<Core.GameContext>.Instance.EventManager.FireEvent(BKEventType.PackageUpdated);
    }
}
