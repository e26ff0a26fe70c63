using UnityEngine;

/// <summary>
/// The lives on the game HUD: how many are left of how many.
/// </summary>
class LifeLabel : MonoBehaviour
{
    public UILabel label;

    private int m_iLifeNumber = 0;
    private int m_iCurrentLifeNumber = 0;

    /// <summary>
    /// Where the last life left is shown (floating texts start there).
    /// </summary>
    internal Vector3 CurrentLifePosition
    {
        get { return label.transform.position; }
    }

    /// <summary>
    /// The number of lives of the run, all left.
    /// </summary>
    internal void SetData(int a_iLifeNumber, bool a_bAnimate)
    {
        m_iLifeNumber = Mathf.Max(0, a_iLifeNumber);
        SetCurrentLifeNumber(m_iLifeNumber, a_bAnimate);
    }

    /// <summary>
    /// The lives left; animate to draw the eye to a change.
    /// </summary>
    internal void SetCurrentLifeNumber(int a_iCurrentLifeNumber, bool a_bAnimate)
    {
        m_iCurrentLifeNumber = Mathf.Max(0, a_iCurrentLifeNumber);
        if (m_iCurrentLifeNumber > m_iLifeNumber)
        {
            m_iLifeNumber = m_iCurrentLifeNumber;
        }
        label.text = m_iCurrentLifeNumber.ToString() + "/" + m_iLifeNumber.ToString();

        if (a_bAnimate)
        {
            foreach (UITweener tweener in label.GetComponents<UITweener>())
            {
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }
    }
}
