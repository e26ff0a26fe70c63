/// <summary>
/// Phase of the input taken by a game mode: the input is read while it is Started.
/// </summary>
public enum ActionPhase
{
	Started,
	Ended,
}
