using UnityEngine; 
using System.Collections.Generic;

/// <summary>
/// A gate: obstacles coming down from the sky and up from the ground, with a gap between them that the avatar
/// flies through. Its position is its left bound; its center is a ratio of the play area height.
/// </summary>
public class Gate : MonoBehaviour 
{
    // # enums
    public enum EType
    {
        /// <summary>
        /// Staggered places the sky and ground obstacles side by side across the units. Double
        /// stretches both over the full width.
        /// </summary>
        Staggered   = 0,
        Double      = 1
    }

    // # public variables
    public float GateCenter                         = 0.5f;
    public List<Obstacle> SkyObstacles              = new List<Obstacle>();
    public List<Obstacle> GroundObstacles           = new List<Obstacle>();

    // # private variables
    private int m_iUnitWidth                        = 1;

    /// <summary>
    /// Width of the gate in units.
    /// </summary>
    public int Unit
    {
        get
        {
            return m_iUnitWidth;
        }
        set
        {
            m_iUnitWidth = value;
        }
    }

    /// <summary>
    /// Width of the gate in world units.
    /// </summary>
    public float Width
    {
        get
        {
            // For example, 2 units × 1.5 gives 3 world units.
            return m_iUnitWidth * GatesCreator.UnitWidth;
        }
    }

    public Transform Transform
    {
        get
        {
            return transform;
        }
    }
}
