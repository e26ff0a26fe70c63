/*
 * Scrolls a left-to-right row of gates and keeps it filled. Each TryToAddOrRemoveGates call moves
 * every gate by ObstaclesVelocity. Once the last gate has passed GenerationRight, it appends
 * GenerationPlatformNumber new gates built by Generator and Creator, and it hands gates left of
 * RecycleLeft back to Creator. List order matters, since adding reads the last element and
 * recycling reads the first. SlowlyRemoveObstacles starts a separate exit, driven by Update, that
 * pushes obstacles apart for DyingTime seconds and then recycles everything.
 */
using UnityEngine; 
using System.Collections.Generic;
using Core;

public class GatesManager : MonoBehaviour  
{
    // # public static members
    public static float GenerationRightMargin = 5;
    public static float RecycleLeftMargin     = 5; 

    /// <summary>
    /// Both edges follow the foreground bounds singleton when it exists, and otherwise fall back to
    /// fixed positions: 50 and -50 with the default margins.
    /// </summary>
    public static float GenerationRight
    {
        get 
        { 
            if (MonoBehaviourSingleton<ScreenForegroundBounds>.Instance != null)
            {
                return MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.RightBound + GenerationRightMargin; 
            }
            return GenerationRightMargin * 10; 
        }
    }

    public static float RecycleLeft
    {
        get 
        { 
            if (MonoBehaviourSingleton<ScreenForegroundBounds>.Instance != null)
            {
                return MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.LeftBound - RecycleLeftMargin; 
            }
            return -GenerationRightMargin * 10; 
        }
    }
    
    // # public variables
    public List<Gate> Gates                 = new List<Gate>();
    public bool Continue                    = false;
    public int GenerationPlatformNumber;
    public GatesCreator Creator             = null;
    public GatesGenerator Generator         = null;
    public float DyingTime;
    public float DyingObstaclesSpeed;
    
    private bool isRemovingObstacles        = false;
    private float removingTime              = 0.0f;

    /// <summary>
    /// Zero when no generator or pattern is set, so the gates then stay still.
    /// </summary>
    public float ObstaclesVelocity
    {
        get
        {
            if (Generator != null)
            {
                if (Generator.CurrentPattern != null)
                {
                    return Generator.CurrentPattern.ObstaclesSpeed;    
                }
            }
            return 0;
        }
    }

    // # PUBLIC METHODS
    public void ResetZero()
    {
        // Continue skips a single reset: the gates are kept and the flag is cleared, so the next
        // ResetZero recycles again.
        if (!Continue)
        {
            recycleAllGates();
        }
        else
        {
            Continue = false;
        }
    }

    public void SlowlyRemoveObstacles()
    {
		isRemovingObstacles = true;
		removingTime = 0;
    }
    
    // # PROTECTED METHODS

    // recycle gates until the first one is in the screen
    protected void recycleUnusedGates()
    {
        // Finds the first gate right of RecycleLeft and removes every gate before it. With
        // positions -60, -55, -40, 10 and RecycleLeft -50, the match is at index 2, so the two
        // leading gates go. If no gate lies right of the edge, nothing is removed.
        bool found = false;
        int idx    = 0;
		int i = 0;
        foreach(Gate gate in Gates)
        {
            if ((!found) && (gate.transform.localPosition.x > RecycleLeft))
            {
                found = true;
                idx = i - 1;
            }
            i++;
        }

        if (found && idx >= 0)
        {
            List<Gate> range = Gates.GetRange(0, idx + 1);

            // Gates leave the list before being recycled, so the list never holds a recycled gate.
            Gates.RemoveRange(0, idx + 1);

			foreach(Gate gate in range)
			{
				Creator.RecycleGate(gate);
			}

        }
    }

    // Recycle All the gates and clear 
    protected void recycleAllGates()
    {
        // recycle gates
        foreach(Gate gate in Gates)
        {
            Creator.RecycleGate(gate);
        }
        // clear Gates
        Gates.Clear();
    }
    
    /// <summary>
    /// New gates continue from the right edge of the last gate, or from GenerationRight when the
    /// list is empty. Each gate is generated from the one before it.
    /// </summary>
    protected void addGates()
    {
        float gateRight = GenerationRight;
        Gate lastGate   = null;
        // get last platform right
        if (Gates.Count > 0)
        {
            gateRight = Gates[Gates.Count - 1].transform.localPosition.x + Gates[Gates.Count - 1].Width;
            lastGate = Gates[Gates.Count - 1]; 
        } 

        for (int i = 0; i < GenerationPlatformNumber; i++) 
        {   
            float fXgap;
            float fGateCenter;
            float fGateHeight;
            Gate.EType eGateType;
            int iGateWidth;
            Generator.GenerateValues(lastGate, out fXgap, out fGateCenter, out fGateHeight, out eGateType, out iGateWidth);

			// if it is the first gate generated
			// decrement the Xgap (belongs to gate generated just before)
			if (Gates.Count == 0)
			{
				// The gap is subtracted here and added back below, so the first gate sits exactly
				// at GenerationRight; gap 3 with UnitWidth 2 moves back 6, then forward 6. Only
				// the first iteration can see an empty list.
				gateRight -= fXgap * GatesCreator.UnitWidth;
			}

            gateRight += fXgap * GatesCreator.UnitWidth;

            Gate newGate = Creator.AddGate(gateRight, fGateCenter, fGateHeight, eGateType, iGateWidth);

            BKEventParameter parameters = new BKEventParameter();
            parameters.sender = newGate;
            parameters.stringParameter = gateRight.ToString();
            // Listeners receive the new gate and its x position as text.
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent("AddGate", parameters);

            // Skips past the new gate so the next gap starts at its right edge.
            gateRight += iGateWidth * GatesCreator.UnitWidth;

            Gates.Add(newGate);
            lastGate = newGate;
        }
    }

	private void scatterGate(Gate a_rGate)
	{
		Vector3 position;
		foreach(Obstacle obstacle in a_rGate.GroundObstacles)
		{
			position    = obstacle.Transform.localPosition;
			// Movement scales with Time.deltaTime, so obstacles spread at DyingObstaclesSpeed per
			// second whatever the frame rate: ground pieces go down, sky pieces go up.
			position.y -= DyingObstaclesSpeed * Time.deltaTime;
			obstacle.Transform.localPosition = position;
		}

		foreach(Obstacle obstacle in a_rGate.SkyObstacles)
		{
			position = obstacle.Transform.localPosition;
			position.y += DyingObstaclesSpeed * Time.deltaTime;
			obstacle.Transform.localPosition = position;
		}
	}

	private void slowlyRemoveGates()
	{
		removingTime += Time.deltaTime;
		// Once DyingTime seconds have accumulated, the animation stops and all gates are recycled
		// in the same frame.
		if (removingTime < DyingTime)
		{
			foreach(Gate gate in Gates)
			{
				scatterGate(gate);
			}
		}
		else
		{
            isRemovingObstacles = false;
            removingTime = 0;

			// and recycle gates
			recycleAllGates();
		}

	}

    public void TryToAddOrRemoveGates()
    {
        foreach(Gate gate in Gates)
        {
            Vector3 position = gate.Transform.localPosition;
            position.x += Time.deltaTime * ObstaclesVelocity;
            gate.Transform.localPosition = position;
        }
        
        // if platform is too near +- recycle right (by default) add gates
        if ((Gates.Count > 0 && Gates[Gates.Count - 1].Transform.localPosition.x < GenerationRight) || Gates.Count == 0)
        {
            addGates();
        }
        
        // recycle all gates which are no longer visible
        if (Gates.Count > 0)
        {
            if (Gates[0].Transform.localPosition.x < RecycleLeft)
            {
                recycleUnusedGates();
            }
        }
    }

	void Update()
	{
		if (isRemovingObstacles == true)
		{
			slowlyRemoveGates();
		}
	}


}
