/// <summary>
/// A friend's entry of the Facebook leaderboard.
/// </summary>
class PlayerData
{
}
