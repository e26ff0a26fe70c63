/// <summary>
/// 	Ids of the in-game states that are named rather than numbered by their classes.
/// </summary>
internal enum FitFlapGameStates
{
    Calibration = 2,
    Intro = 3,
    Outro = 6,
    GameOver = 8,
    Leaderboard = 9,
    MainMenu = 2011,
    Loading = 2009
}
