/// <summary>
/// The groups of achievements: a completed achievement lets the group achievements of its group check their conditions.
/// </summary>
enum AchievementGroup
{
    None,
    Score,
    Collect,
    Collision,
    Social,
    Menu,
}
