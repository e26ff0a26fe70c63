using Core;

partial class MenuLeaderboardState
{
    /// <summary>
    /// Fills the panel's tab of the mode with the mode's saved runs, best first.
    /// </summary>
    private void SetLocalScores(EGameModeType gameModeType)
    {
        _leaderboardPanel.SetRows(gameModeType, ServiceLocator<GameContext>.Instance.LeaderBoardStorage.GetRows((int)gameModeType));
    }
}
