using System.Collections.Generic;
using UnityEngine;
using Core;

/// <summary>
/// The menu game mode: keeps the menu states entered in a back stack, so that Back returns to the previous one.
/// </summary>
class BKMenuGameMode : GameMode
{
    /// <summary>
    /// The menu states that can be gone back to, the current one on top.
    /// </summary>
    private List<BKMenuState> m_stateStack = new List<BKMenuState>();

    /// <summary>
    /// The panels of the menu states, shown while their state is the current one: the state ids...
    /// </summary>
    [Tooltip("The ids of the menu states that have a panel of their own (one entry per panel).")]
    public List<int> panelStateIds = new List<int>();

    /// <summary>
    /// ... and, at the same index, the panel names.
    /// </summary>
    [Tooltip("The panel shown with the state of the same index in panelStateIds.")]
    public List<string> panelNames = new List<string>();

    /// <summary>
    /// Shows or hides the panels of a menu state: a state left leaves the screen to the next one at once.
    /// </summary>
    private void ShowStatePanels(BKMenuState state, bool show)
    {
        for (int i = 0; i < panelStateIds.Count; i++)
        {
            if (panelStateIds[i] == state.StateId)
            {
                if (show)
                    ServiceLocator<GameContext>.Instance.panelManager.ShowPanel(panelNames[i]);
                else
                    ServiceLocator<GameContext>.Instance.panelManager.HidePanel(panelNames[i], true);
            }
        }
    }

    /// <summary>
    /// A menu state is entered: on top of the stack; going to a state already in it drops the ones above.
    /// Its panels show.
    /// </summary>
    internal void PushState(BKMenuState state)
    {
        ShowStatePanels(state, true);
        int index = m_stateStack.IndexOf(state);
        if (index >= 0)
        {
            m_stateStack.RemoveRange(index + 1, m_stateStack.Count - index - 1);
        }
        else
        {
            m_stateStack.Add(state);
        }
    }

    /// <summary>
    /// A menu state is left: its panels hide; it leaves the stack unless it may be gone back to.
    /// </summary>
    internal void PopState(BKMenuState state)
    {
        ShowStatePanels(state, false);
        if (!state.shouldStayInStack)
        {
            m_stateStack.Remove(state);
        }
    }

    /// <summary>
    /// Back: goes to the previous state of the stack; with none left, the game is quit.
    /// </summary>
    internal void PopOutOfGame()
    {
        AGameState current = GetState();
        if (m_stateStack.Count > 0 && m_stateStack[m_stateStack.Count - 1] == current)
        {
            m_stateStack.RemoveAt(m_stateStack.Count - 1);
        }

        if (m_stateStack.Count > 0)
        {
            SwitchState(m_stateStack[m_stateStack.Count - 1].StateId);
        }
        else
        {
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent(BKEventType.QuitGame);
        }
    }

    internal override void ExitMode()
    {
        base.ExitMode();
        m_stateStack.Clear();
    }
}
