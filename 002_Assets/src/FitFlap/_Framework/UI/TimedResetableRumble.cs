using UnityEngine;
using Core;

/// <summary>
/// A button offered for a limited time: once its counter is started it counts down, and when it reaches zero
/// the offer is over and the timeout event is sent. Recover puts it back, offered and not counting.
/// </summary>
class TimedResetableRumble : MonoBehaviour
{
    public BKButton button;
    [Tooltip("Shows the seconds left.")]
    public UILabel counterLabel;
    [Tooltip("Seconds the offer lasts once the counter is started.")]
    public float duration = 10f;
    [Tooltip("The event sent when the counter reaches zero.")]
    public string timeoutEventKey = "Timeout";

    float m_timeLeft;
    bool m_isCounting;

    /// <summary>
    /// Whether the counter is running, so the offer can still be taken.
    /// </summary>
    internal bool canBuy
    {
        get { return m_isCounting; }
    }

    /// <summary>
    /// Starts the counter, from the full duration if a_fromStart, else from where it stopped.
    /// </summary>
    internal void StartCounter(bool a_fromStart)
    {
        if (a_fromStart || m_timeLeft <= 0f)
        {
            m_timeLeft = duration;
        }

        m_isCounting = true;
        ShowTimeLeft();
    }

    /// <summary>
    /// Stops the counter, restores the full duration and shows the button again.
    /// </summary>
    internal void Recover()
    {
        m_isCounting = false;
        m_timeLeft = duration;
        button.gameObject.SetActive(true);
        button.enabled = true;
        ShowTimeLeft();
    }

    void Update()
    {
        if (!m_isCounting)
        {
            return;
        }

        m_timeLeft -= Time.deltaTime;
        ShowTimeLeft();

        if (m_timeLeft <= 0f)
        {
            m_timeLeft = 0f;
            m_isCounting = false;

            BKEventParameter parameter = new BKEventParameter();
            parameter.sender = this;
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent(timeoutEventKey, parameter);
        }
    }

    void ShowTimeLeft()
    {
        counterLabel.text = Mathf.CeilToInt(Mathf.Max(m_timeLeft, 0f)).ToString();
        counterLabel.gameObject.SetActive(m_isCounting);
    }
}
