using UnityEngine;

/// <summary>
/// One animation of a cutscene: its object is started when the cutscene time reaches the trigger time.
/// </summary>
public class CinematicHolder : MonoBehaviour
{
    /// <summary>
    /// The cutscene time (seconds) at which the animation starts.
    /// </summary>
    [Tooltip("The cutscene time (seconds) at which the animation starts.")]
    public float triggerTime;

    /// <summary>
    /// The animated object, activated at the trigger time.
    /// </summary>
    [Tooltip("The animated object, activated at the trigger time.")]
    public GameObject animatedObject;

    private bool m_triggered;

    /// <summary>
    /// Called with the cutscene time each frame; a time before the trigger time (a new run) rearms it.
    /// </summary>
    public void TriggerAnimation(float time)
    {
        // A time before the trigger means the cutscene started again, so the holder rearms. Past
        // it, the object is activated once per run. Nothing here deactivates it.
        if (time < triggerTime)
        {
            m_triggered = false;
        }
        else if (!m_triggered)
        {
            m_triggered = true;
            animatedObject.SetActive(true);
        }
    }
}
