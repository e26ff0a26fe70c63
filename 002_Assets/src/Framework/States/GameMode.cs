using System.Collections.Generic;
using UnityEngine;
using Core;

/// <summary>
/// A game mode: holds its states and runs the current one each frame, switching when its update returns the id
/// of another state. The game-mode registry enters and leaves modes.
/// </summary>
public abstract class GameMode : MonoBehaviour
{
    /// <summary>
    /// The states of this mode; the first one is entered when the mode starts.
    /// </summary>
    [Tooltip("The states of this mode; the first one is entered when the mode starts.")]
    public List<AGameState> states = new List<AGameState>();

    /// <summary>
    /// The kind of game of this mode; 2 (sweat room) has no revive.
    /// </summary>
    [Tooltip("The kind of game of this mode; 2 (sweat room) has no revive.")]
    public int myMode;

    /// <summary>
    /// The id of the state left last, -1 when the mode has just started.
    /// </summary>
    internal int previousState = -1;

    /// <summary>
    /// Whether the mode's assets are loaded (loading states wait for it).
    /// </summary>
    internal bool hasToWaitAssetLoading = true;

    /// <summary>
    /// The state ticked by Update. It is null while the mode is not running, or when it has no
    /// states.
    /// </summary>
    private AGameState m_currentState;
    private ModeExitState m_exitState;
    /// <summary>
    /// The last unknown id that was logged, or -1. Update asks for the same unknown id every frame,
    /// so this keeps it to one log line.
    /// </summary>
    private int m_loggedUnknownStateId = -1;

    #region Properties

    /// <summary>
    /// The id of the mode; scores are kept per mode id.
    /// </summary>
    internal virtual int GameModeId
    {
        // The base mode answers 0. Scores are kept per id, so modes that keep their own scores
        // override this.
        get { return 0; }
    }

    /// <summary>
    /// The state that leaves this mode for the mode named by its GameModeName.
    /// </summary>
    internal ModeExitState ExitState
    {
        get
        {
            // The component is added on first use. GetState(id) reaches this for any id the listed
            // states miss, so it is added then at the latest.
            if (m_exitState == null)
            {
                m_exitState = gameObject.AddComponent<ModeExitState>();
            }
            return m_exitState;
        }
    }

    #endregion Properties

    #region Mode hooks

    /// <summary>
    /// Called when the mode starts, before its first state is entered.
    /// </summary>
    internal virtual void EnterState()
    {
    }

    /// <summary>
    /// Called when the mode ends, after its current state is left.
    /// </summary>
    internal virtual void ExitMode()
    {
    }

    /// <summary>
    /// Loads what the avatar of this mode needs.
    /// </summary>
    internal virtual void LoadAvatar()
    {
    }

    #endregion Mode hooks

    #region Registry side

    /// <summary>
    /// The mode starts: its enter hook runs, then its first state is entered.
    /// </summary>
    internal void StartMode()
    {
        // Reset on every start, so a restarted mode reports no previous state and logs an unknown
        // id again.
        previousState = -1;
        m_loggedUnknownStateId = -1;
        // Cleared before the hook runs. If the list is empty the mode stays without a state and
        // Update does nothing.
        m_currentState = null;
        EnterState();
        if (states.Count == 0)
        {
            Debug.LogError("[GameMode] " + name + " has no state");
            return;
        }
        m_currentState = states[0];
        m_currentState.BeginState(this);
    }

    /// <summary>
    /// The mode ends: its current state is left, then its exit hook runs.
    /// </summary>
    internal void StopMode()
    {
        // Cleared before EndState runs, so code running during it sees the mode as stopped. A
        // second StopMode then ends nothing twice.
        AGameState state = m_currentState;
        m_currentState = null;
        if (state != null)
        {
            state.EndState();
        }
        ExitMode();
    }

    #endregion Registry side

    /// <summary>
    /// The current state, null when the mode is not running.
    /// </summary>
    internal AGameState GetState()
    {
        return m_currentState;
    }

    /// <summary>
    /// The state of this mode with the given id, null if it holds none.
    /// </summary>
    internal AGameState GetState(int id)
    {
        foreach (AGameState state in states)
        {
            if (state != null && state.StateId == id)
            {
                return state;
            }
        }
        // The exit state is checked after the listed states, so a listed state with the same id
        // wins.
        if (id == ExitState.StateId)
        {
            return ExitState;
        }
        return null;
    }

    /// <summary>
    /// Leaves the current state and enters the one of the given id; an id the mode does not hold is logged and ignored.
    /// </summary>
    internal void SwitchState(int id)
    {
        AGameState next = GetState(id);
        if (next == null)
        {
            if (id != m_loggedUnknownStateId)
            {
                m_loggedUnknownStateId = id;
                Debug.LogError("[GameMode] " + name + " holds no state " + id);
            }
            return;
        }
        // A good switch rearms the log, so a later unknown id is reported again.
        m_loggedUnknownStateId = -1;

        AGameState previous = m_currentState;
        if (previous != null)
        {
            // previousState changes only when a state is actually left.
            previousState = previous.StateId;
            previous.EndState();
        }
        // Set before BeginState, so GetState() inside BeginState already returns the new state.
        m_currentState = next;
        next.BeginState(this);
    }

    protected virtual void Update()
    {
        AGameState state = m_currentState;
        if (state == null)
        {
            return;
        }

        int id = state.TickState(Time.deltaTime);
        // If TickState itself switched or stopped the mode, its answer is dropped. Returning its
        // own id means stay.
        if (state == m_currentState && id != state.StateId)
        {
            SwitchState(id);
        }
    }
}

/// <summary>
/// The exit of a game mode (id 2011): entering it makes the registry switch to the mode named GameModeName.
/// </summary>
class ModeExitState : AGameState
{
    /// <summary>
    /// The name of the game mode to go to.
    /// </summary>
    internal string GameModeName { get; set; }

    internal override int StateId
    {
        // The exit state's id is the MainMenu value of FitFlapGameStates.
        get { return (int)FitFlapGameStates.MainMenu; }
    }

    internal override void EnterState()
    {
        base.EnterState();
        // The registry loads the mode named GameModeName, after the base enter has run.
        ServiceLocator<GameContext>.Instance.GameModes.Load(GameModeName);
    }
}
