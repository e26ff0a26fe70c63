using UnityEngine;

/// <summary>
/// The spinner choosing the difficulty: its value runs from 0 to max and it sends "SetDifficulty" when changed.
/// </summary>
internal class DifficultySpinner : ASpinner
{
    /// <summary>
    /// The highest value (the last difficulty).
    /// </summary>
    internal int max;

    protected override int MinValue
    {
        get { return 0; }
    }

    protected override int MaxValue
    {
        get { return max; }
    }

    protected override void Awake()
    {
        eventKey = "SetDifficulty";
        base.Awake();
    }
}
