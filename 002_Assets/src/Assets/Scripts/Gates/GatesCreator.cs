/*
 * Builds and reuses the gates of the run. Every gate made here gets exactly one sky and one ground
 * obstacle, each with a trigger box and an ObstacleCollider that points back to it. AddGate takes
 * a recycled gate if there is one, or else makes a new inactive one. It then sets the center and
 * width, lays out both obstacles and only then activates the gate. RecycleGate hides a gate and
 * keeps it for a later AddGate.
 */
using UnityEngine; 
using System.Collections.Generic;

/// <summary>
/// Builds the gates (a sky and a ground obstacle, each a trigger box) and keeps the recycled ones for reuse.
/// </summary>
public class GatesCreator : MonoBehaviour 
{
    // # public static members
    // half the smallest gap of a gate, ratio of the play area height
    public static float SafeZoneRadius      = 0.15f;
    // world width of one gate unit
    public static float UnitWidth           = 1.5f;

    // # private variables
    private List<Gate> m_liRecycledGates    = new List<Gate>();

    // # PUBLIC METHODS
    public Gate AddGate(float a_fRight, float a_fGateCenter, float a_fGateHeight, Gate.EType a_eGateType, int a_iGateWidth)
    {
        Gate gate = getGate();

        gate.GateCenter = a_fGateCenter;
        // A gate is at least one unit wide, so a width of zero or less still gives obstacles with
        // a real box.
        gate.Unit       = Mathf.Max(1, a_iGateWidth);
        gate.Transform.localPosition = new Vector3(a_fRight, 0.0f, 0.0f);

        // Gates from getGate hold exactly one obstacle in each list, so index 0 is always there.
        Obstacle sky    = gate.SkyObstacles[0];
        Obstacle ground = gate.GroundObstacles[0];
        // The staggered split needs two units or more. With Unit 5, the sky takes units 0..1 (5/2
        // = 2) and the ground takes units 2..4 (5 - 2 = 3). Narrower or double gates span the full
        // width with both obstacles.
        if (a_eGateType == Gate.EType.Staggered && gate.Unit >= 2)
        {
            // sky obstacle first, ground obstacle after it
            placeObstacle(sky, 0, gate.Unit / 2, a_fGateCenter + a_fGateHeight / 2.0f);
            placeObstacle(ground, gate.Unit / 2, gate.Unit - gate.Unit / 2, a_fGateCenter - a_fGateHeight / 2.0f);
        }
        else
        {
            placeObstacle(sky, 0, gate.Unit, a_fGateCenter + a_fGateHeight / 2.0f);
            placeObstacle(ground, 0, gate.Unit, a_fGateCenter - a_fGateHeight / 2.0f);
        }

        // The gate becomes visible only after its layout is done.
        gate.gameObject.SetActive(true);
        return gate;
    }

    public void RecycleGate(Gate a_rGate)
    {
        if (a_rGate != null)
        {
            // The gate is deactivated rather than destroyed, so it keeps its obstacles and
            // colliders for reuse.
            a_rGate.gameObject.SetActive(false);
            m_liRecycledGates.Add(a_rGate);
        }
    }

    // # PRIVATE METHODS
    private Gate getGate()
    {
        if (m_liRecycledGates.Count > 0)
        {
            // The gate recycled last is reused first.
            Gate recycled = m_liRecycledGates[m_liRecycledGates.Count - 1];
            m_liRecycledGates.RemoveAt(m_liRecycledGates.Count - 1);
            return recycled;
        }

        GameObject gateObject = new GameObject("Gate");
        // Created inactive so it stays hidden until AddGate has placed it.
        gateObject.SetActive(false);
        gateObject.transform.parent = transform;
        gateObject.transform.localPosition = Vector3.zero;
        gateObject.transform.localScale = Vector3.one;

        Gate gate = gateObject.AddComponent<Gate>();
        gate.SkyObstacles.Add(newObstacle(gate, Obstacle.EPosition.Sky));
        gate.GroundObstacles.Add(newObstacle(gate, Obstacle.EPosition.Ground));
        return gate;
    }

    private Obstacle newObstacle(Gate a_rGate, Obstacle.EPosition a_ePosition)
    {
        GameObject obstacleObject = new GameObject(a_ePosition == Obstacle.EPosition.Sky ? "SkyObstacle" : "GroundObstacle");
        obstacleObject.transform.parent = a_rGate.transform;
        obstacleObject.transform.localScale = Vector3.one;

        Obstacle obstacle = obstacleObject.AddComponent<Obstacle>();
        obstacle.Position = a_ePosition;
        obstacle.Gate = a_rGate;
        obstacle.Transform = obstacleObject.transform;

        BoxCollider box = obstacleObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        ObstacleCollider obstacleCollider = obstacleObject.AddComponent<ObstacleCollider>();
        obstacleCollider.Obstacle = obstacle;
        return obstacle;
    }

    // lays the obstacle from its gap border (ratio of the play area height) to the screen border, over the given units
    private void placeObstacle(Obstacle a_rObstacle, int a_iLeftUnit, int a_iUnitWidth, float a_fBorder)
    {
        ScreenForegroundBounds bounds = MonoBehaviourSingleton<ScreenForegroundBounds>.Instance;
        // The gap border is clamped to the play area, 0..1. The screen edge instead uses the full
        // visible height, margins included.
        float border = bounds.RatioToY(Mathf.Clamp01(a_fBorder));
        float screenEdge = (a_rObstacle.Position == Obstacle.EPosition.Sky ? 1.0f : -1.0f) * bounds.ScreenHeight / 2.0f;

        a_rObstacle.UnitDistanceFromGateLeftBoundToObstacleLeftBound = a_iLeftUnit;
        a_rObstacle.UnitWidth = a_iUnitWidth;
        a_rObstacle.Height = Mathf.Clamp01(a_fBorder);
        a_rObstacle.Matter = (UnityEngine.Random.Range(0, 2) == 0) ? Obstacle.EMatter.Wood : Obstacle.EMatter.Rock;

        // The obstacle is centred between its border and the screen edge. With Height 10 and
        // Margin 0.5, a sky border of 0.7 gives y = -4.5 + 0.7 * 9 = 1.8. With an edge of 5, that
        // puts the center at 3.4 and makes the box 3.2 high.
        a_rObstacle.Transform.localPosition = new Vector3((a_iLeftUnit + a_iUnitWidth / 2.0f) * UnitWidth, (border + screenEdge) / 2.0f, 0.0f);
        BoxCollider box = a_rObstacle.GetComponent<BoxCollider>();
        box.center = Vector3.zero;
        box.size = new Vector3(a_iUnitWidth * UnitWidth, Mathf.Abs(screenEdge - border), 1.0f);
    }
}
