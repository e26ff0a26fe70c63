using UnityEngine;

/// <summary>
/// A minimal abstract class to define time based states.
/// </summary>
abstract class ATimedState : AGameState
{
    /// <summary>
    /// The duration of this cutscene loop.
    /// </summary>
    public float duration = 3f;
    
    /// <summary>
    /// Check for a timer to go out of the cutscene.
    /// </summary>
    internal override int UpdateState()
    {
        // Leaves on the first update after duration has passed, not at equality; OutState must be
        // set.
        if (_timeElapsedSinceEnter > duration)
            return OutState.StateId;

        return base.UpdateState();
    }
}
