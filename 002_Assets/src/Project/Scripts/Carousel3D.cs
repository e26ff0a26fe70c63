using System.Collections.Generic;
using UnityEngine;
using Core;

/// <summary>
/// The turning carousel of the characters on the avatar choice screen. Selecting the next or previous character
/// (it wraps round) turns the carousel; once it stands still it sends "NewSelectionIndex" with the character's key.
/// </summary>
class Carousel3D : MonoBehaviour
{
    internal enum EState
    {
        Free,
        Turning,
    }

    [Tooltip("Seconds a turn to the next character lasts (0: one frame); no other turn is taken meanwhile.")]
    public float turnDuration = 0.3f;

    List<string> m_characterKeys = new List<string>();
    int m_selectedIndex;
    EState m_state = EState.Free;
    float m_angleLeft;
    float m_angularSpeed;

    internal EState CurrentState
    {
        get { return m_state; }
    }

    /// <summary>
    /// Places the characters (by key) on the carousel, the one named a_avatarName in front.
    /// </summary>
    internal void SetSelectedCharacter(List<string> a_characterKeys, string a_avatarName)
    {
        m_characterKeys = new List<string>(a_characterKeys);
        m_selectedIndex = Mathf.Max(m_characterKeys.IndexOf(a_avatarName), 0);
        m_state = EState.Free;
        m_angleLeft = 0f;
    }

    internal void SelectNext()
    {
        Select(1);
    }

    internal void SelectPrevious()
    {
        Select(-1);
    }

    void Select(int a_step)
    {
        if (m_characterKeys.Count == 0)
        {
            return;
        }

        m_selectedIndex = (m_selectedIndex + a_step + m_characterKeys.Count) % m_characterKeys.Count;

        m_angleLeft = a_step * 360f / m_characterKeys.Count;
        m_angularSpeed = turnDuration > 0f ? m_angleLeft / turnDuration : 0f;
        m_state = EState.Turning;
    }

    void Update()
    {
        if (m_state != EState.Turning)
        {
            return;
        }

        float angle = m_angularSpeed * Time.deltaTime;
        bool isDone = turnDuration <= 0f || Mathf.Abs(angle) >= Mathf.Abs(m_angleLeft);
        if (isDone)
        {
            angle = m_angleLeft;
        }

        m_angleLeft -= angle;
        transform.Rotate(new Vector3(0f, angle, 0f));

        if (isDone)
        {
            m_state = EState.Free;

            BKEventParameter parameter = new BKEventParameter();
            parameter.stringParameter = m_characterKeys[m_selectedIndex];
            parameter.sender = this;
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent("NewSelectionIndex", parameter);
        }
    }
}
