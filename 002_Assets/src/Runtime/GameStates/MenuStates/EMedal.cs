/// <summary>
/// Medal the player has reached; FakeUnlock marks the tutorial asked before the first Motion flight.
/// </summary>
public enum EMedal
{
    None,
    FakeUnlock,
    Bronze,
    Silver,
    Gold
}
