using UnityEngine;

/// <summary>
/// One row of a leaderboard: rank, name, distance and coins.
/// </summary>
class GameLeaderboardRow : MonoBehaviour
{
    public UILabel rankLabel;
    public UILabel nameLabel;
    public UILabel distanceLabel;
    public UILabel coinsLabel;

    internal void SetRankParameter(LeaderboardRowData a_data)
    {
        rankLabel.text = a_data.rank.ToString();
        nameLabel.text = a_data.name;
        distanceLabel.text = Mathf.FloorToInt(a_data.distance).ToString() + " m";
        coinsLabel.text = a_data.coins.ToString();
    }
}
