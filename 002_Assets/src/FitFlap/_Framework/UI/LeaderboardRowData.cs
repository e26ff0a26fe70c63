/// <summary>
/// What a leaderboard row shows: the rank (1 = best), the name, the distance and the coins of a run.
/// </summary>
class LeaderboardRowData
{
    public int rank;
    public string name;
    public float distance;
    public int coins;
}
