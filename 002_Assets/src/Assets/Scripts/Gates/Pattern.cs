using UnityEngine; 

/// <summary>
/// Difficulty of the gates: gap between gates (in units of GatesCreator.UnitWidth), gate height and move of the
/// gate center from one gate to the next (as ratios of the play area height), and the scrolling speed (world
/// units per second, negative: to the left). This base pattern keeps its values over the whole run; subclasses
/// (MotionPattern) change them with the distance.
/// </summary>
public class Pattern : MonoBehaviour 
{
    // # public variables
    [Tooltip("How gates are generated: from gate height and gap, or from the gate center move")]
    public GatesGenerator.EGenerationType GenerationType    = GatesGenerator.EGenerationType.TrueValueGateHeightAndXGap;
    [Tooltip("Staggered gates (sky and ground obstacles one after the other) may be generated")]
    public bool GateTypeStaggered                           = false;
    [Tooltip("Double gates (sky and ground obstacles face to face) may be generated")]
    public bool GateTypeDouble                              = true;
    [Tooltip("The first gate is centered on StartGateCenter, else at random")]
    public bool ChooseStartGateCenter                       = true;
    [Tooltip("Center of the first gate, 0 (ground) .. 1 (sky limit)")]
    public float StartGateCenter                            = 0.5f;

    // # protected variables
    [Tooltip("Gap between two gates, min and max, in units")]
    [SerializeField] protected Vector2 XGapValue            = new Vector2(4.0f, 6.0f);
    /// <summary>
    /// Read through DeltaGateCenter without reordering, unlike Obstacle.PossibleHeight.
    /// </summary>
    [Tooltip("Move of the gate center from one gate to the next, min and max, ratio of the play area height")]
    [SerializeField] protected Vector2 DeltaGateCenterValue = new Vector2(0.1f, 0.3f);
    /// <summary>
    /// With the default play area of 9 world units, 0.4 .. 0.5 gives gates 3.6 to 4.5 high.
    /// </summary>
    [Tooltip("Height of the gate, min and max, ratio of the play area height")]
    [SerializeField] protected Vector2 GateHeightValue      = new Vector2(0.4f, 0.5f);
    /// <summary>
    /// GatesManager moves every gate by this speed times deltaTime each frame. A negative value
    /// carries the gates toward RecycleLeft.
    /// </summary>
    [Tooltip("Scrolling speed of the obstacles, world units per second (negative: to the left)")]
    [SerializeField] protected float ObstaclesSpeedValue    = -5.0f;

    // # internal variables
    internal float SpeedFactor                              = 1.0f;

    // # public properties
    public Vector2 XGap
    {
        get
        {
            return XGapValue;
        }
    }

    public Vector2 DeltaGateCenter
    {
        get
        {
            return DeltaGateCenterValue;
        }
    }

    public Vector2 GateHeight
    {
        get
        {
            return GateHeightValue;
        }
    }

    /// <summary>
    /// Scrolling speed, times the speed factor of a running boost.
    /// </summary>
    public float ObstaclesSpeed
    {
        get
        {
            // Example: -5 with a SpeedFactor of 1.5 scrolls at -7.5 world units per second.
            return ObstaclesSpeedValue * SpeedFactor;
        }
    }

    // # public methods
    public virtual void ResetZero()
    {
    }

    /// <summary>
    /// The base pattern ignores the parameter, so its values stay as set in the inspector.
    /// </summary>
    public virtual void UpdatePattern(float a_fUpdateParameter)
    {
    }
}
