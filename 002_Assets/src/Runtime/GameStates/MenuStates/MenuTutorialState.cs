/// <summary>
/// La Menu tutorial state
/// </summary>
class MenuTutorialState : AFitFlapMenuState
{
    #region Overrides

    /// <summary>
    /// Logs the tutorial entry once the base setup has run.
    /// </summary>
    internal override void EnterState()
    {
        base.EnterState();

        FlurryController.LogDryEvent("Dry_entering_tutorial");
    }

    /// <summary>
    /// Index 1, unlike the four-digit indices of the other menu states here.
    /// </summary>
    internal override int panelIndex
    {
        get { return 1; }
    }
    #endregion
}
