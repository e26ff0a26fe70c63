/*
 * Describes one obstacle of a gate: its sky or ground side, its horizontal offset and width in
 * gate units, and its height. CrossPoint gives the right-hand corner that GatesGenerator measures
 * gaps against. Awake links the collider components beneath the obstacle back to it.
 */
using UnityEngine; 
using Core;

public class Obstacle : MonoBehaviour 
{
    // # enums
    public enum EPosition
    {
        Sky     = 0,
        Ground  = 1
    }

    public enum EMatter
    {
        Wood    = 0,
        Rock    = 1
    }

    // # public variables
    public EPosition Position                       = EPosition.Sky;
    public EMatter Matter                           = EMatter.Wood;                      
    public int UnitWidth                            = 0;
    public float Height                             = 0;
    public Vector2 PossibleHeightValue              = new Vector2(0, 1);
    public float UnitDistanceFromGateLeftBoundToObstacleLeftBound         = 0;
    /// <summary>
    /// World width is the unit count times GatesCreator.UnitWidth.
    /// </summary>
    public float Width
    {
        get
        {
            return (UnitWidth * GatesCreator.UnitWidth);
        }
    }
    public Vector2 PossibleHeight
    {
        get
        {
            // Orders the pair so x is the smaller bound; for example, (1, 0.2) gives (0.2, 1).
            return new Vector2(Mathf.Min(PossibleHeightValue.x, PossibleHeightValue.y), Mathf.Max(PossibleHeightValue.x, PossibleHeightValue.y));
        }
    }
    public float UnitDistanceFromGateRightBoundToObstacleRightBound     
    {
        get
        {
            // Units left between this obstacle's right side and the gate's right edge; if
            // Gate.Unit were 4, an offset of 1 and a width of 2 would leave 1.
            return Gate.Unit - UnitDistanceFromGateLeftBoundToObstacleLeftBound - UnitWidth;
        }
    }
    public Gate Gate                                      = null;     
    public Transform Transform                      = null;

    /// <summary>
    /// Both corner methods return (right bound, Height) for their own side and Vector2.zero for the
    /// other, so CrossPoint picks the one matching Position.
    /// </summary>
    public Vector2 TopRight()
    {
        Vector2 vector = Vector2.zero;
        if (Position == EPosition.Ground)
        {
            vector = new Vector2(UnitWidth, Height);
            vector.x += UnitDistanceFromGateLeftBoundToObstacleLeftBound;
        }
        return vector;
    }

    public Vector2 BottomRight()
    {
        Vector2 vector = Vector2.zero;
        if (Position == EPosition.Sky)
        {
            vector = new Vector2(UnitWidth, Height);
            vector.x += UnitDistanceFromGateLeftBoundToObstacleLeftBound;
        }
        return vector;
    }

    public Vector2 CrossPoint()
    {
        if (Position == EPosition.Sky)
        {
            return BottomRight();
        }
        if (Position == EPosition.Ground)
        {
            return TopRight();
        }
        return Vector2.zero;
    }


    public float RightBound
    {
        get
        {
            return UnitWidth + UnitDistanceFromGateLeftBoundToObstacleLeftBound;
        }
    }

    public float LeftBound
    {
        get
        {
            return UnitDistanceFromGateLeftBoundToObstacleLeftBound;
        }
    }

    // # UNITY EVENTS
    void Awake()
    {
        Transform = transform;
        // GetComponentsInChildren includes this object and, by default, only active ones, so
        // colliders on inactive children get no link.
        ObstacleCollider[] colliders = gameObject.GetComponentsInChildren<ObstacleCollider>();
        foreach(ObstacleCollider obstacleCollider in colliders)
        {
            obstacleCollider.Obstacle = this;
        }
    }
    
}
