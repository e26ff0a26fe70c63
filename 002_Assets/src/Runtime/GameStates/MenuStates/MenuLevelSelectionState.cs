using Leaderboard;

/// <summary>
/// La Menu level selection state
/// </summary>
class MenuLevelSelectionState : AFitFlapMenuState
{
    #region Overrides

    /// <summary>
    /// Index of the panel this state uses.
    /// </summary>
    internal override int panelIndex
    {
        get { return 3003; }
    }
    #endregion
}
