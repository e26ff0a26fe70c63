/// <summary>
/// The data of the current play session (from the start of the game to its end), handed to the flight states.
/// </summary>
class SessionData
{
}
