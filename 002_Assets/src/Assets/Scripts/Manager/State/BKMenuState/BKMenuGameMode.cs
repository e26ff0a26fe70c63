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
    /// A menu state is entered: on top of the stack; going to a state already in it drops the ones above.
    /// </summary>
    internal void PushState(BKMenuState state)
    {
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
    /// A menu state is left: it leaves the stack unless it may be gone back to.
    /// </summary>
    internal void PopState(BKMenuState state)
    {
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
