using UnityEngine;

internal class FitFlapSettingsState : BKMenuState
{
    private FitFlapSettingsPanel settingsPanel;

    private Core.PlayerProfile playerProfile;

    private static float sfxCooldownDuration = 0.3f;

    private float sfxCooldown;

    public FitFlapSettingsState()
    {
    }

    internal override int StateId => 1006;

    internal override void EnterState()
    {
        base.EnterState();
        settingsPanel = Core.ServiceLocator<Core.GameContext>.dej.blz.auu<FitFlapSettingsPanel>()[0];
        playerProfile = ((Core.Holder<Core.PlayerProfile>)Core.ServiceLocator<Core.GameContext>.dej.blw).__nca358758f6d27e6cf4527293() as Core.PlayerProfile;
        settingsPanel.musicSlider.value = Core.ServiceLocator<Core.GameContext>.dej.blx.dih;
        settingsPanel.sfxSlider.value = Core.ServiceLocator<Core.GameContext>.dej.blx.dig;
        sfxCooldown = 0f;
        settingsPanel.flapStrengthSlider.value = Mathf.Clamp01((playerProfile.cky - 0.5f) * 2f);
        settingsPanel.sfxLabel.text = Mathf.RoundToInt(settingsPanel.sfxSlider.value * 100f) + "%";
        settingsPanel.musicLabel.text = Mathf.RoundToInt(settingsPanel.musicSlider.value * 100f) + "%";
        settingsPanel.flapStrengthLabel.text = Mathf.RoundToInt(playerProfile.cky * 100f) + "%";
        FitFlapMenuGameMode menuGameMode = this.gameMode as FitFlapMenuGameMode;
        if (menuGameMode.cck == Core.MenuItem.Settings)
        {
            OnTosSelected(null);
            settingsPanel.tosButton.SimulateClick();
        }

        FlurryController.axp("Dry_entering_settings");
    }

    internal override int UpdateState2()
    {
        if (sfxCooldown > 0f)
        {
            sfxCooldown -= Time.deltaTime;
        }

        return base.UpdateState2();
    }

    internal override void __nbeead77994cf573341ec17b5()
    {
        base.__nbeead77994cf573341ec17b5();
        ((Core.Holder<Core.PlayerProfile>)Core.ServiceLocator<Core.GameContext>.dej.blw).__ne52d9c508c502347344d8c07();
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("ChangeLanguage", OnChangeLanguage);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(BKEventType.RestorePurchase, OnRestorePurchaseSettings);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(BKEventType.CarouselPrevious, OnCarouselPrevious);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(BKEventType.CarouselNext, OnCarouselNext);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("TosSelected", OnTosSelected);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("MoreGamesSelected", OnMoreGamesSelected);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("CreditsSelected", OnCreditsSelected);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("SettingsSelected", OnSettingsSelected);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("VolumeMusChanged", OnMusicVolumeChanged);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl("VolumeSfxChanged", OnSfxVolumeChanged);
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("ChangeLanguage", OnChangeLanguage);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm(BKEventType.RestorePurchase, OnRestorePurchaseSettings);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm(BKEventType.CarouselPrevious, OnCarouselPrevious);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm(BKEventType.CarouselNext, OnCarouselNext);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("TosSelected", OnTosSelected);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("MoreGamesSelected", OnMoreGamesSelected);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("CreditsSelected", OnCreditsSelected);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("SettingsSelected", OnSettingsSelected);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("VolumeMusChanged", OnMusicVolumeChanged);
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acm("VolumeSfxChanged", OnSfxVolumeChanged);
    }

    internal void OnMusicVolumeChanged(BKEventParameter parameter)
    {
        UISlider slider = parameter.acf as UISlider;
        Core.ServiceLocator<Core.GameContext>.dej.blx.dih = slider.value;
        settingsPanel.musicLabel.text = Mathf.RoundToInt(slider.value * 100f) + "%";
    }

    internal void OnSfxVolumeChanged(BKEventParameter parameter)
    {
        UISlider slider = parameter.acf as UISlider;
        Core.ServiceLocator<Core.GameContext>.dej.blx.dig = slider.value;
        settingsPanel.sfxLabel.text = Mathf.RoundToInt(slider.value * 100f) + "%";
        if (sfxCooldown > 0f)
        {
            return;
        }

        sfxCooldown = sfxCooldownDuration;
        int soundId = Core.ServiceLocator<Core.GameContext>.dej.blv.abq("SettingSFX", 1f);
    }

    internal void OnTosSelected(BKEventParameter parameter)
    {
        bool unlocked = Core.ServiceLocator<Core.GameContext>.dej.bmd.__ndbc1b4c900ffe48d575b5da5(EAchievementKey.ReadTOS);
    }

    internal void OnCreditsSelected(BKEventParameter parameter)
    {
        aen(1002);
    }

    internal void OnMoreGamesSelected(BKEventParameter parameter)
    {
    }

    internal void OnSettingsSelected(BKEventParameter parameter)
    {
    }

    internal void OnToggleFlapSetting(BKEventParameter parameter)
    {
        ((Core.SaveData)playerProfile).dfz = !((Core.SaveData)playerProfile).dfz;
        settingsPanel.ari(((Core.SaveData)playerProfile).dfz);
    }

    internal void OnChangeLanguage(BKEventParameter parameter)
    {
        aen(1000);
    }

    internal void OnRestorePurchaseSettings(BKEventParameter parameter)
    {
        Core.ServiceLocator<Core.GameContext>.dej.bme.akv();
    }

    internal virtual void OnCarouselPrevious(BKEventParameter parameter)
    {
        settingsPanel.asn();
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(BKEventType.PackageUpdated);
    }

    internal virtual void OnCarouselNext(BKEventParameter parameter)
    {
        settingsPanel.asm();
        Core.ServiceLocator<Core.GameContext>.dej.bmf.acl(BKEventType.PackageUpdated);
    }
}
