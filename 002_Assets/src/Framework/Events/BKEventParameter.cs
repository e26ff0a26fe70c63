/// <summary>
/// The payload handed to the listeners of an event.
/// </summary>
public class BKEventParameter
{
    /// <summary>
    /// The text argument of the event (a panel name, a package id, a value...).
    /// </summary>
    public string stringParameter;

    /// <summary>
    /// The object that fired the event (a button, a slider, a gate...).
    /// </summary>
    public object sender;

    /// <summary>
    /// The event type chosen on the firing button.
    /// </summary>
    public BKEventType type;

    /// <summary>
    /// Whether the event comes from a motion hotspot rather than a click.
    /// </summary>
    public bool isTriggeringByHotspot;

    public BKEventParameter()
    {
    }
}
