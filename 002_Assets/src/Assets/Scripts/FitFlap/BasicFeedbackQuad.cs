using UnityEngine;

/// <summary>
/// A preview quad that pulses to draw the eye (tutorial).
/// </summary>
class BasicFeedbackQuad : MonoBehaviour
{
    [Tooltip("Pulses per second")]
    public float Frequency = 1.0f;

    [Tooltip("Change of scale at the top of a pulse")]
    public float Amplitude = 0.1f;

    private float m_fTime = 0.0f;

    /// <summary>
    /// One frame of the pulse.
    /// </summary>
    internal void Animate()
    {
        m_fTime += Time.deltaTime;
        transform.localScale = Vector3.one * (1.0f + Amplitude * Mathf.Sin(2.0f * Mathf.PI * Frequency * m_fTime));
    }
}
