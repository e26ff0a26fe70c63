/*
 * Moves every transform in ObjectsToMove toward the point in Points that TargetPoint picks. It
 * uses SmoothDamp, or, when MovingPoint is set, an exponential follow of a point that may itself
 * move; UpdateAnimation chooses between the two.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveFromPointToPoint : MonoBehaviour
{
    public List<Transform> ObjectsToMove;
    public List<Transform> Points;

    public float SmoothTime, MaxSpeed;

    public bool MovingPoint;
    public float SuperSmoothSpeedFactor;

    private int targetPointIndex;


    public int TargetPoint
    {
        get
        {
            // Out-of-range indices read as 0, e.g. 5 with three points gives point 0. Setting the
            // target also records its position, so the moving follow starts without a jump.
            if (targetPointIndex >= Points.Count || targetPointIndex < 0.0f)
                return 0;
            return targetPointIndex;
        }

        set
        {
            targetPointIndex = value;
            previousTargetPosition = Points[TargetPoint].position;
        }
    }

    public void JumpToPoint(int a_iPoint)
    {
        TargetPoint = a_iPoint;

        foreach (Transform t in ObjectsToMove)
        {
            t.position = Points[TargetPoint].position;
        }


    }

    /// <summary>
    /// Each transform keeps its own SmoothDamp velocity across frames; one not yet seen starts at
    /// zero.
    /// </summary>
    private Dictionary<Transform, Vector3> velocities = new Dictionary<Transform, Vector3>();

    public void MoveToPoint()
    {
        foreach (Transform t in ObjectsToMove)
        {
            Vector3 velocity;
            velocities.TryGetValue(t, out velocity);
            t.position = Vector3.SmoothDamp(t.position, Points[TargetPoint].position, ref velocity, SmoothTime, MaxSpeed);
            velocities[t] = velocity;
        }
    }


    private Vector3 previousTargetPosition;
    public void MoveTowardMovingPoint()
    {
        foreach (Transform t in ObjectsToMove)
        {
            t.position = SuperSmoothLerp(t.position, previousTargetPosition, Points[TargetPoint].position, Time.deltaTime, SuperSmoothSpeedFactor);
        }
        previousTargetPosition = Points[TargetPoint].position;
    }

    //Special Lerp for Update / FixedUpdate instead of LateUpdate (when available)
    private Vector3 SuperSmoothLerp(Vector3 x0, Vector3 y0, Vector3 yt, float t, float k)
    {
        if (k * t == 0.0f)
            return x0;
        // Exact solution for following a target that moves linearly from y0 to yt during t at rate
        // k. With a still target, k 5 and t 0.02, the object closes about 10% of the gap, since
        // exp(-0.1) ≈ 0.905.
        Vector3 f = x0 - y0 + (yt - y0) / (k * t);
        return yt - (yt - y0) / (k * t) + f * Mathf.Exp(-k * t);
    }

    public void UpdateAnimation()
    {
        if (MovingPoint)
        {
            MoveTowardMovingPoint();
        }
        else
        {
            MoveToPoint();
        }

    }

}
