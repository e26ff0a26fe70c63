/*
 * Menu state with panel index 3001 that keeps the base event registration as is.
 */
using BKTools;

/// <summary>
/// La Menu title state
/// </summary>
class MenuTitleState : AFitFlapMenuState
{
    #region Overrides
    internal override int panelIndex
    {
        get { return 3001; }
    }

    protected override void RegisterForEvents()
    {
        base.RegisterForEvents();
    }

    protected override void UnregisterForEvents()
    {
        base.UnregisterForEvents();
    }
    #endregion
}
