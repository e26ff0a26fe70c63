using UnityEngine;
using Core;

/// <summary>
/// A node of a game mode's state machine. The mode enters it, updates it each frame until its update returns the
/// id of another state, then leaves it.
/// </summary>
public abstract class AGameState : MonoBehaviour
{
    /// <summary>
    /// The state this one leads to when it is over.
    /// </summary>
    [Tooltip("The state this one leads to when it is over.")]
    public AGameState OutState;

    /// <summary>
    /// The id of the state requested by GoToState, -1 if none.
    /// </summary>
    protected int _requestedStateId = -1;

    /// <summary>
    /// Seconds since the state was entered.
    /// </summary>
    protected float _timeElapsedSinceEnter;

    /// <summary>
    /// The game mode running this state.
    /// </summary>
    protected GameMode _gameMode;

    public AGameState()
    {
    }

    #region Properties

    /// <summary>
    /// Unique identifier of this state in its mode.
    /// </summary>
    internal virtual int StateId
    {
        get { return panelIndex; }
    }

    /// <summary>
    /// The index of the state's panel (menu states: their id).
    /// </summary>
    internal virtual int panelIndex
    {
        get { return -1; }
    }

    /// <summary>
    /// Whether the player is playing (flying) in this state.
    /// </summary>
    internal virtual bool IsPlayable
    {
        get { return false; }
    }

    /// <summary>
    /// Whether the language has to be chosen in this state.
    /// </summary>
    internal virtual bool NeedsLanguageSelection
    {
        get { return false; }
    }

    /// <summary>
    /// Whether queued popups may show during this state: not while playing.
    /// </summary>
    internal virtual bool AllowsPopups
    {
        get { return !IsPlayable; }
    }

    #endregion Properties

    #region Hooks

    /// <summary>
    /// Called when the state is entered, after RegisterForEvents.
    /// </summary>
    internal virtual void EnterState()
    {
    }

    /// <summary>
    /// Called each frame; returns the id of the next state, StateId to stay.
    /// </summary>
    internal virtual int UpdateState()
    {
        return _requestedStateId != -1 ? _requestedStateId : StateId;
    }

    /// <summary>
    /// Called when the state is left, after UnregisterForEvents.
    /// </summary>
    internal virtual void ExitState()
    {
    }

    protected virtual void RegisterForEvents()
    {
    }

    protected virtual void UnregisterForEvents()
    {
    }

    /// <summary>
    /// Requests the state of the given id; the mode switches at this state's next update.
    /// </summary>
    protected void GoToState(int id)
    {
        _requestedStateId = id;
    }

    #endregion Hooks

    #region GameMode side

    internal void BeginState(GameMode mode)
    {
        _gameMode = mode;
        _timeElapsedSinceEnter = 0f;
        _requestedStateId = -1;
        RegisterForEvents();
        EnterState();
    }

    internal int TickState(float deltaTime)
    {
        _timeElapsedSinceEnter += deltaTime;
        return UpdateState();
    }

    internal void EndState()
    {
        UnregisterForEvents();
        ExitState();
    }

    #endregion GameMode side
}
