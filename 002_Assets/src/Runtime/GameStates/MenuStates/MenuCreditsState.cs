/// <summary>
/// La Menu credits state, reached from the menu bar ("ShowCredits") and the settings ("CreditsSelected")
/// </summary>
class MenuCreditsState : AFitFlapMenuState
{
    #region Overrides

    internal override int panelIndex
    {
        get { return 1002; }
    }
    #endregion
}
