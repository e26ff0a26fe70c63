/// <summary>
/// The flight modes that have a leaderboard (the Motion and Touch tabs of the menu's leaderboard). The values are
/// the modes' GameModeId, under which their runs are saved.
/// </summary>
enum EGameModeType
{
    Motion = 1,
    Touch = 2,
}
