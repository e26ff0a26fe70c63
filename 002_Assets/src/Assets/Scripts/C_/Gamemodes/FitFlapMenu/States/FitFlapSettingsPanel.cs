using UnityEngine;

/// <summary>
/// FitFlap's settings screen: the base settings plus the flap strength and the tabs (settings, terms of service,
/// more games, credits) that the carousel arrows move through.
/// </summary>
class FitFlapSettingsPanel : BKSettingsPanel
{
    public UISlider flapStrengthSlider;
    public UILabel flapStrengthLabel;
    [Tooltip("The tabs of the settings screen.")]
    public SingleSelectionGroup tabs;
    [Tooltip("The terms of service tab.")]
    public SelectableWidget tosButton;

    /// <summary>
    /// Selects the previous tab (the last one before the first).
    /// </summary>
    internal void ScrollPrevious()
    {
        int count = tabs.widgets != null ? tabs.widgets.Count : 0;
        if (count > 0)
        {
            tabs.OnSelectionChange((tabs.SelectedIndex <= 0 ? count : tabs.SelectedIndex) - 1);
        }
    }

    /// <summary>
    /// Selects the next tab (the first one after the last).
    /// </summary>
    internal void ScrollNext()
    {
        int count = tabs.widgets != null ? tabs.widgets.Count : 0;
        if (count > 0)
        {
            tabs.OnSelectionChange((tabs.SelectedIndex + 1) % count);
        }
    }
}
