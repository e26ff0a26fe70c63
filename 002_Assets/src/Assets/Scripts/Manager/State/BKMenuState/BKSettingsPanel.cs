using UnityEngine;

/// <summary>
/// The settings screen: volumes, difficulty and mirrored preview.
/// </summary>
class BKSettingsPanel : BKMenuPanel
{
    public DifficultySpinner difficultySpinner;
    public UISlider musicSlider;
    public UISlider sfxSlider;
    public UILabel musicLabel;
    public UILabel sfxLabel;
    [Tooltip("The toggle showing whether the camera preview is mirrored.")]
    public BKToggle mirrorToggle;

    /// <summary>
    /// Shows whether the camera preview is mirrored.
    /// </summary>
    internal void SetMirrorIcon(bool a_isMirrored)
    {
        mirrorToggle.SetSelected(a_isMirrored);
    }
}
