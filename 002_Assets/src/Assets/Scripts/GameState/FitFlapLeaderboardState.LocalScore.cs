using System.Collections.Generic;
using Core;

partial class FitFlapLeaderboardState
{
    /// <summary>
    /// Shows the leaderboard of the current mode on the leaderboard panel's rows. The run itself has already been
    /// recorded there by HandleScore (LeaderBoardStorage.SaveScore); recording it again would list it twice.
    /// </summary>
    private void HandleLocalScore(FitFlapScoreData newScore)
    {
        List<LeaderboardRowData> rows = ServiceLocator<GameContext>.Instance.LeaderBoardStorage.GetRows(_gameMode.GameModeId);
        for (int i = 0; i < rows.Count; i++)
        {
            _panel.SetRowData(rows[i], i);
        }
    }
}
