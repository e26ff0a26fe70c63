using UnityEngine;

/// <summary>
/// Plays, samples or stops the tweens that sit on its GameObject, and pops the GameObject in and out with them.
/// </summary>
internal class TweenerAction : MonoBehaviour
{
    UITweener[] m_tweeners;

    UITweener[] Tweeners
    {
        get
        {
            if (m_tweeners == null)
            {
                m_tweeners = GetComponents<UITweener>();
            }
            return m_tweeners;
        }
    }

    /// <summary>
    /// Plays the tweens from their beginning.
    /// </summary>
    internal void StartTween()
    {
        foreach (UITweener tweener in Tweeners)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    /// <summary>
    /// Sets the tweens at their end at once.
    /// </summary>
    internal void SampleTween()
    {
        foreach (UITweener tweener in Tweeners)
        {
            tweener.Sample(1f, true);
        }
    }

    /// <summary>
    /// Stops the tweens where they are.
    /// </summary>
    internal void StopTween()
    {
        foreach (UITweener tweener in Tweeners)
        {
            tweener.enabled = false;
        }
    }

    /// <summary>
    /// Shows the GameObject and plays the tweens.
    /// </summary>
    internal void PopIn()
    {
        gameObject.SetActive(true);
        StartTween();
    }

    /// <summary>
    /// Stops the tweens and hides the GameObject.
    /// </summary>
    internal void PopOut()
    {
        StopTween();
        gameObject.SetActive(false);
    }
}
