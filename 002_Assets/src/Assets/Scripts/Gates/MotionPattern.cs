/*
 * A pattern whose range values drift from start settings to end settings as a distance parameter
 * grows. ResetZero snaps them to the start values. Each UpdatePattern call divides the parameter
 * by maxDistanceCurveDifficulty, clamps it to 0..1 and passes it through a separate AnimationCurve
 * for each value. It then interpolates from start to end by the result. XGapValue and the other
 * targets are not declared here, so they come from Pattern.
 */
using UnityEngine; 

public class MotionPattern : Pattern 
{
    // # public variables
    public Vector2 StartXGap                                                    = new Vector2();
    public Vector2 EndXGap                                                      = new Vector2();
    public float maxDistanceCurveDifficulty                                     = 1000;
    /// <summary>
    /// The default curves run from 0 at time 0 to 1 at time 1 with slope 1 at both ends, which
    /// makes the blend equal to the distance fraction.
    /// </summary>
    public AnimationCurve percentXGapOverDistance                               = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    public Vector2 StartDeltaGateCenter                                         = new Vector2();
    public Vector2 EndDeltaGateCenter                                           = new Vector2();
    public AnimationCurve percentDeltaGateCenterOverDistance                    = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    public Vector2 StartGateHeight                                              = new Vector2();
    public Vector2 EndGateHeight                                                = new Vector2();
    public AnimationCurve percentDeltaGateHeightOverDistance                    = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    public float StartObstaclesSpeed                                            = new float();
    public float EndObstaclesSpeed                                              = new float();
    public AnimationCurve percentObstaclesSpeedOverDistance                     = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));

    // # internal variables
    internal bool isUpdating                                                    = true;  
    /// <summary>
    /// Holds the last curve result; after a full update, that is the obstacle-speed blend.
    /// </summary>
    internal float currentPercent                                               = new float();

    // # public methods
    public override void ResetZero()
    {
        XGapValue                               = StartXGap;
        DeltaGateCenterValue                    = StartDeltaGateCenter;
        GateHeightValue                         = StartGateHeight;
        ObstaclesSpeedValue                     = StartObstaclesSpeed;
    }

    public override void UpdatePattern(float a_fUpdateParameter)
    {
        if (isUpdating)
        {
            // xgap
            currentPercent                          = percentXGapOverDistance.Evaluate(Mathf.Clamp01(a_fUpdateParameter / maxDistanceCurveDifficulty)); 
            // With a divisor of 1000 and a parameter of 250, the curve is read at 0.25; the
            // default curve with StartXGap (2, 4) and EndXGap (1, 2) gives (1.75, 3.5). Lerp
            // clamps its factor, so curve values outside 0..1 never overshoot the ends.
            XGapValue                               = Vector2.Lerp(StartXGap, EndXGap, currentPercent);
            
            // delta gate center
            currentPercent                          = percentDeltaGateCenterOverDistance.Evaluate(Mathf.Clamp01(a_fUpdateParameter / maxDistanceCurveDifficulty)); 
            DeltaGateCenterValue                    = Vector2.Lerp(StartDeltaGateCenter, EndDeltaGateCenter, currentPercent);
            
            // gate height
            currentPercent                          = percentDeltaGateHeightOverDistance.Evaluate(Mathf.Clamp01(a_fUpdateParameter / maxDistanceCurveDifficulty)); 
            GateHeightValue                         = Vector2.Lerp(StartGateHeight, EndGateHeight, currentPercent);
            
            // obstacles speed
            currentPercent                          = percentObstaclesSpeedOverDistance.Evaluate(Mathf.Clamp01(a_fUpdateParameter / maxDistanceCurveDifficulty)); 
            ObstaclesSpeedValue                     = Mathf.Lerp(StartObstaclesSpeed, EndObstaclesSpeed, currentPercent);
        }
    }
}
