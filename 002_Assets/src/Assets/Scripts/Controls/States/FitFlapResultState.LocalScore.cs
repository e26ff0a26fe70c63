using System.Collections.Generic;
using Core;

partial class FitFlapResultState
{
    /// <summary>
    /// Shows the leaderboard of the current mode on the result panel's rows. The run itself has already been
    /// recorded there by HandleScore (LeaderBoardStorage.SaveScore); recording it again would list it twice.
    /// </summary>
    private void HandleLocalScore(FitFlapScoreData newScore)
    {
        List<LeaderboardRowData> rows = ServiceLocator<GameContext>.Instance.LeaderBoardStorage.GetRows(_gameMode.GameModeId);
        for (int i = 0; i < rows.Count; i++)
        {
            m_oGameResultPanel.SetRowData(rows[i], i);
        }
    }
}
