/*
 * Menu state 1006 that binds the settings panel to the profile and the sound manager. EnterState
 * caches the first settings panel and the profile, fills the difficulty spinner, mirror icon and
 * volume sliders, and starts the menu music. UpdateState then applies the sliders each frame, and
 * ExitState saves the profile and stops that music. The callbacks toggle mirror preview, set
 * difficulty, go to language selection state 1000 or restore purchases, and they rely on the
 * fields cached by EnterState.
 */
using System;
using UnityEngine;
using Core;

/// <summary>
/// Specificities of the settings menu state.
/// </summary>
class BKSettingsState : BKMenuState
{
	
	private BKSettingsPanel settingsPanel;
	private SaveData profileData;
	/// <summary>
	/// Handle returned by PlayMusic in EnterState, passed to StopMusic in ExitState so that the
	/// same track is stopped.
	/// </summary>
	private int musicPattern;
	
	private string difficultyLabel
	{
		get
		{
			// Builds the key from the upper-cased enum name; a difficulty named Easy, for example,
			// gives MENU_DIFFICULTY_EASY.
			return Localization.Get( "MENU_DIFFICULTY_"+profileData.difficulty.ToString().ToUpper() );
		}
	}

    #region Properties
    
    internal override int StateId
    {
        get { return 1006; }
    }
    #endregion Properties

    #region AGameState implementation
    
    internal override void EnterState()
    {
        base.EnterState();
        settingsPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanelInstancesOfType<FitFlapSettingsPanel>()[0];
        profileData = ServiceLocator<GameContext>.Instance.Profiles.GetValue();
		
		// The spinner range ends at the last enum index: with three difficulties, max is 2. The
		// cast on the next line matches this only if the enum values run from 0 upward without
		// gaps.
		settingsPanel.difficultySpinner.max = Enum.GetValues( typeof(EDifficulty) ).Length - 1;
		settingsPanel.difficultySpinner.Value = (int)profileData.difficulty;
		settingsPanel.difficultySpinner.SetLabel( difficultyLabel );
		
        settingsPanel.SetMirrorIcon(profileData.mirrorPreview);
        musicPattern = ServiceLocator<GameContext>.Instance.SoundManager.PlayMusic( "MUS_Menu", true, 1f );
        settingsPanel.musicSlider.value = ServiceLocator<GameContext>.Instance.SoundManager.GetVolume( AudioCategory.Music );
        settingsPanel.sfxSlider.value = ServiceLocator<GameContext>.Instance.SoundManager.GetVolume( AudioCategory.Sfx );
    }
    
    internal override int  UpdateState()
    {
        // Runs every frame. Music follows its own slider, while the single sfx slider drives the
        // Sfx, Gui and Menu categories.
        ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume( AudioCategory.Music, settingsPanel.musicSlider.value );
        ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume( AudioCategory.Sfx, settingsPanel.sfxSlider.value );
        ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume( AudioCategory.Gui, settingsPanel.sfxSlider.value );
        ServiceLocator<GameContext>.Instance.SoundManager.ChangeVolume( AudioCategory.Menu, settingsPanel.sfxSlider.value );
        // The slider value is scaled to a percentage and rounded, so 0.456 becomes 46%.
        settingsPanel.sfxLabel.text = Mathf.RoundToInt(settingsPanel.sfxSlider.value * 100).ToString() + "%";
        settingsPanel.musicLabel.text = Mathf.RoundToInt(settingsPanel.musicSlider.value * 100).ToString() + "%";

        return base.UpdateState();
    }
    
    internal override void ExitState()
    {
        base.ExitState();
        // Saving here persists the mirror and difficulty changes made by the callbacks, which only
        // edit profileData in memory.
        ServiceLocator<GameContext>.Instance.Profiles.Save();
        ServiceLocator<GameContext>.Instance.SoundManager.StopMusic( musicPattern );
    }
	
	/// <summary>
	/// Handles the events.
	/// </summary>
    protected override void RegisterForEvents()
    {
		base.RegisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Subscribe( "ChangePreviewMode", OnPreviewModeChanged );
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("SetDifficulty", OnDifficultyChanged);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe( "ChangeLanguage", OnLanguageChanged );
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe(BKEventType.RestorePurchase, OnRestorePurchase);
    }
    
	/// <summary>
	/// Unregister the FE as listener for all events.
	/// </summary>
    protected override void UnregisterForEvents()
    {
		base.UnregisterForEvents();
		ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( "ChangePreviewMode", OnPreviewModeChanged );
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("SetDifficulty", OnDifficultyChanged);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( "ChangeLanguage", OnLanguageChanged );
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe(BKEventType.RestorePurchase, OnRestorePurchase);
    }
    #endregion AGameState implementation
    
	#region Callbacks
	
	/// <summary>
	/// Handles the mode change event.
	/// Changes the visibility of the patterns to draw.
	/// </summary>
	/// <param name="a">Arguments.</param>
	internal void OnPreviewModeChanged( BKEventParameter a )
	{
		profileData.mirrorPreview = !profileData.mirrorPreview;
        settingsPanel.SetMirrorIcon(profileData.mirrorPreview);
	}

    /// <summary>
    /// Sets the difficulty.
    /// </summary>
    /// <param name="a">Arguments.</param>
    internal void OnDifficultyChanged(BKEventParameter a)
    {
        // The sender is expected to be the difficulty spinner. Its integer Value is cast straight
        // to EDifficulty, and the label is then refreshed from the new value.
        ASpinner spinner = a.sender as ASpinner;
        profileData.difficulty = (EDifficulty)spinner.Value;

        spinner.SetLabel( difficultyLabel );
    }
	
	/// <summary>
	/// Handles the language change event.
	/// Goes to the language selection.
	/// </summary>
	/// <param name="a">Arguments.</param>
	internal void OnLanguageChanged( BKEventParameter a )
	{
		GoToState(1000);
	}
    internal void OnRestorePurchase(BKEventParameter a)
    {
        ServiceLocator<GameContext>.Instance.StoreDatasManager.RestorePurchase();
    }
    #endregion Callbacks
}
