/*
 * Picks where each new gate goes, drawing from the ranges in CurrentPattern, with vertical centers
 * and heights measured as fractions from 0 to 1. GenerateValues dispatches on the pattern's
 * GenerationType to one of two strategies. Both fill the same five out values, using the previous
 * gate, or the pattern's start settings for the first gate. Both shift the center by a random
 * delta from the previous gate and clamp it so the opening stays inside 0..1. The delta strategy
 * also caps the height by the nearest border and raises the minimum gap so the new opening clears
 * the previous gate's obstacle corners. CurrentPattern must be set before any call.
 */
using UnityEngine; 
using System;
using System.Collections.Generic;

public class GatesGenerator : MonoBehaviour 
{
    // # public variables
    public Pattern CurrentPattern        = null;
    public GatesCreator Creator            = null;
    public enum EGenerationType
    {
        TrueValueGateHeightAndXGap      = 0,
        TrueValueDeltaGate              = 1
    }

    // # private methods

    private float generateXGap()
    {
        // Float Random.Range includes both ends, so the gap is uniform over XGap [x, y].
        return UnityEngine.Random.Range(CurrentPattern.XGap.x, CurrentPattern.XGap.y);
    }

    /// <summary>
    /// With XGap (2, 5): a minimum of 6 is returned as it is, above the pattern range; 3 draws from
    /// [3, 5]; 1 draws from the full [2, 5].
    /// </summary>
    private float generateXGap(float a_fXGapMin)
    {
        if (a_fXGapMin > CurrentPattern.XGap.y)
        {
            return a_fXGapMin;
        }
        else if (a_fXGapMin > CurrentPattern.XGap.x)
        {
            return UnityEngine.Random.Range(a_fXGapMin, CurrentPattern.XGap.y);
        }
        else
        {
            return generateXGap();
        }
    }

    private float generateDeltaGateCenter()
    {
        return UnityEngine.Random.Range(CurrentPattern.DeltaGateCenter.x, CurrentPattern.DeltaGateCenter.y);
    }

    /// <summary>
    /// Heights are floored at the safe-zone diameter. With radius 0.1 and GateHeight (0.15, 0.4)
    /// the draw is from [0.2, 0.4]; with GateHeight (0.1, 0.15) the result is 0.2.
    /// </summary>
    private float generateGateHeight()
    {
        if (CurrentPattern.GateHeight.y < 2.0f * GatesCreator.SafeZoneRadius)
        {
            return 2.0f * GatesCreator.SafeZoneRadius;
        }
        else if (CurrentPattern.GateHeight.x < 2.0f * GatesCreator.SafeZoneRadius)
        {
            return UnityEngine.Random.Range(2.0f * GatesCreator.SafeZoneRadius, CurrentPattern.GateHeight.y);
        }
        else 
        {
            return UnityEngine.Random.Range(CurrentPattern.GateHeight.x, CurrentPattern.GateHeight.y);
        }
    }

    /// <summary>
    /// A cap below GateHeight.x is returned itself. Between the bounds the draw is [GateHeight.x,
    /// cap], with no safe-zone floor. At or above GateHeight.y the uncapped version is used.
    /// </summary>
    private float generateGateHeight(float a_fGateHeightMax)
    {
        if (a_fGateHeightMax < CurrentPattern.GateHeight.x)
        {
            return a_fGateHeightMax;
        }
        else if (a_fGateHeightMax < CurrentPattern.GateHeight.y)
        {
            return UnityEngine.Random.Range(CurrentPattern.GateHeight.x, a_fGateHeightMax);
        }
        else
        {
            return generateGateHeight();
        }
    }

    /// <summary>
    /// Each enabled type is equally likely, since integer Random.Range excludes its maximum. At
    /// least one of the two type flags must be true, or indexing the empty list throws.
    /// </summary>
    private Gate.EType generateGateType()
    {
        List<Gate.EType> possibleGateTypeList = new List<Gate.EType>();
        if (CurrentPattern.GateTypeStaggered == true)
        {
            possibleGateTypeList.Add(Gate.EType.Staggered);
        }
        if (CurrentPattern.GateTypeDouble == true)
        {
            possibleGateTypeList.Add(Gate.EType.Double);
        }
        
        int index = UnityEngine.Random.Range(0, possibleGateTypeList.Count);
        return possibleGateTypeList[index];
    }

    /// <summary>
    /// Integer Range(1, 3) gives 1 or 2 units for Double; Staggered is always 2 and any other type
    /// 1.
    /// </summary>
    private int generateGateWidth(Gate.EType a_eGateType)
    {
        int iGateWidth = 1;
        if (a_eGateType == Gate.EType.Double)
        {
            iGateWidth = UnityEngine.Random.Range(1, 3);
        }
        else if (a_eGateType == Gate.EType.Staggered)
        {
            iGateWidth = 2;
        }
        return iGateWidth;
    }

    /// <summary>
    /// Every out value is preset so that all paths assign it; if GenerationType matches neither
    /// strategy, the caller gets these defaults. a_rPreviousGate may be null for the first gate.
    /// </summary>
    public void GenerateValues(Gate a_rPreviousGate, out float a_fXGap, out float a_fGateCenter, out float a_fGateHeight, out Gate.EType a_eGateType, out int a_iGateWidth)
    {
        // init default values
        a_fXGap                     = 0.0f;
        a_fGateCenter               = 0.0f;
        a_fGateHeight               = 0.0f;
        a_eGateType                 = Gate.EType.Double;
        a_iGateWidth                = 0;

        // Generate Values depending of the generation type
        if (CurrentPattern.GenerationType == EGenerationType.TrueValueGateHeightAndXGap)
        {
            GenerateTrueValueGateHeightAndXGap(a_rPreviousGate, out a_fXGap, out a_fGateCenter, out a_fGateHeight, out a_eGateType, out a_iGateWidth);
        }
        else if (CurrentPattern.GenerationType == EGenerationType.TrueValueDeltaGate)
        {
            GenerateTrueValueDeltaGate(a_rPreviousGate, out a_fXGap, out a_fGateCenter, out a_fGateHeight, out a_eGateType, out a_iGateWidth);
        }
    }

    /// <summary>
    /// Height is drawn first because the center clamp depends on it. The gap ignores the previous
    /// gate, and the gate is always a Double of width 1.
    /// </summary>
    private void GenerateTrueValueGateHeightAndXGap(Gate a_rPreviousGate, out float a_fXGap, out float a_fGateCenter, out float a_fGateHeight, out Gate.EType a_eGateType, out int a_iGateWidth)
    {
        a_fXGap = generateXGap();

        // gate height
        a_fGateHeight = generateGateHeight();

        // gate center
        float deltaGateCenter = generateDeltaGateCenter();
        // Example with previous center 0.8, delta 0.3 and height 0.2: the positive side gives 1.1,
        // whose top 1.2 passes 1, so the side flips to 0.5, which the clamp to [0.1, 0.9] keeps.
        if (a_rPreviousGate != null)
        {
            a_fGateCenter = tryToGetGateCenterWithSpecificGateHeight(a_rPreviousGate, a_fGateHeight, deltaGateCenter);
            a_fGateCenter = replaceGateCenterWithSpecificGateHeight(a_fGateCenter, a_fGateHeight);
        }
		else
		{	
			// Without a previous gate, the center is the pattern's StartGateCenter or a random one
			// at least a safe-zone radius from each border.
			if (CurrentPattern.ChooseStartGateCenter)
			{
				a_fGateCenter = CurrentPattern.StartGateCenter;
			}
			else
			{
   				a_fGateCenter = UnityEngine.Random.Range(0.0f + GatesCreator.SafeZoneRadius, 1.0f - GatesCreator.SafeZoneRadius);
        	}
        }

        a_eGateType                      = Gate.EType.Double;
        a_iGateWidth                     = 1;
    }

    /// <summary>
    /// Order matters. The center is placed as if the opening were only the safe-zone diameter, the
    /// height is then capped to fit around that center, and the gap comes last because it needs
    /// both.
    /// </summary>
    private void GenerateTrueValueDeltaGate(Gate a_rPreviousGate, out float a_fXGap, out float a_fGateCenter, out float a_fGateHeight, out Gate.EType a_eGateType, out int a_iGateWidth)
    {
        // type & width
        a_eGateType = generateGateType();
        a_iGateWidth = generateGateWidth(a_eGateType);

        // gate center
        float deltaGateCenter = generateDeltaGateCenter();
        if (a_rPreviousGate != null)
        {
            a_fGateCenter = tryToGetGateCenterWithSpecificGateHeight(a_rPreviousGate, 2.0f * GatesCreator.SafeZoneRadius, deltaGateCenter);
            a_fGateCenter = replaceGateCenterWithSpecificGateHeight(a_fGateCenter, 2.0f * GatesCreator.SafeZoneRadius);
        }
		else
		{	
			if (CurrentPattern.ChooseStartGateCenter)
			{
				a_fGateCenter = CurrentPattern.StartGateCenter;
			}
			else
			{
   				a_fGateCenter = UnityEngine.Random.Range(0.0f + GatesCreator.SafeZoneRadius, 1.0f - GatesCreator.SafeZoneRadius);
        	}
        }

        // gate height
        float fMinDistanceFromScreenBorder = getMinDistanceFromScreenBorder(a_fGateCenter);
        // Twice the nearest-border distance is the tallest opening around this center that stays
        // in 0..1; a center of 0.3 caps the height at 0.6.
        a_fGateHeight = generateGateHeight(2.0f * fMinDistanceFromScreenBorder);

        // xgap
        if (a_rPreviousGate != null)
        {
            float fXGapMinGroundToSky2nd;
            float fXGapMinSkyToGround;
            float fXGapMinGroundToSky;
            float fXGapMinSkyToGround2nd;
            // The pattern's minimum height becomes the minimum distance between the previous
            // gate's obstacle corners and the new opening's borders.
            calculateXGapMinWithCrossHeightMin(a_rPreviousGate, a_fGateCenter, a_fGateHeight, CurrentPattern.GateHeight.x, out fXGapMinSkyToGround, out fXGapMinGroundToSky, out fXGapMinSkyToGround2nd, out fXGapMinGroundToSky2nd);

            // transform from unit to world in screen height
            fXGapMinGroundToSky *= (MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.ScreenHeight / GatesCreator.UnitWidth);
            // The results are in fractions of screen height. Multiplying by ScreenHeight /
            // UnitWidth gives gate units, the unit of XGap, which GatesManager later multiplies by
            // UnitWidth. The larger of the two sides then sets the gap's minimum.
            fXGapMinSkyToGround *= (MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.ScreenHeight / GatesCreator.UnitWidth);
            
            // get xgap
            a_fXGap = generateXGap(Mathf.Max(fXGapMinGroundToSky, fXGapMinSkyToGround));
        }
        else
        {
            a_fXGap = generateXGap();
        }
    }

    /// <summary>
    /// Mathf.Sign returns 1 for 0, so a draw of exactly 0 counts as positive. Only the first side
    /// is checked; the flipped value can still overflow, which is why both callers clamp it next.
    /// </summary>
    private float tryToGetGateCenterWithSpecificGateHeight(Gate a_rPreviousGate, float a_fGateHeight, float a_fDeltaGateCenter)
    {
        // pick a value randomly between -1 or 1
        float sign = Mathf.Sign(UnityEngine.Random.Range(-1.0f, 1.0f));

        float currentGateCenter;
        currentGateCenter = a_rPreviousGate.GateCenter + sign * a_fDeltaGateCenter;
        if (currentGateCenter + a_fGateHeight / 2 > 1.0f || currentGateCenter - a_fGateHeight / 2 < 0.0f) // if overlap
        {
            sign *= -1;
            currentGateCenter = a_rPreviousGate.GateCenter + sign * a_fDeltaGateCenter;
        }

        return currentGateCenter;
    }

    /// <summary>
    /// Clamps the center to [h/2, 1 - h/2]; for example, a center of 0.95 with height 0.2 becomes
    /// 0.9.
    /// </summary>
    private float replaceGateCenterWithSpecificGateHeight(float a_fGateCenter, float a_fGateHeight)
    {
        float fNewGateCenter = a_fGateCenter;

        if (a_fGateCenter > (1.0f - a_fGateHeight / 2.0f))
        {
            fNewGateCenter = (1.0f - a_fGateHeight / 2.0f);
        }
        else if (a_fGateCenter < (0.0f + a_fGateHeight / 2.0f))
        {
            fNewGateCenter = (0.0f + a_fGateHeight / 2.0f);
        }

        return fNewGateCenter;
    }

    /// <summary>
    /// For example, a center of 0.3 gives 0.3, and 0.05 gives the radius. The floor keeps the
    /// derived height cap at least the safe-zone diameter.
    /// </summary>
    private float getMinDistanceFromScreenBorder(float a_fGateCenter)
    {
        float fTopBorder = a_fGateCenter;
        float fBottomBorder = 1.0f - a_fGateCenter;

        float fMinBorder = Mathf.Min(fTopBorder, fBottomBorder);
        fMinBorder       = Mathf.Max(fMinBorder, GatesCreator.SafeZoneRadius);
            
        return fMinBorder;
    }

    /// <summary>
    /// For every sky and ground obstacle of the previous gate, finds the horizontal gap needed so
    /// that the obstacle's inner corner (CrossPoint) stays at least a_fCrossHeightMin from the new
    /// opening's facing border. It keeps the largest value per side and per pass. Distances are
    /// fractions of screen height. All four results start at 0 and only grow, so none is negative.
    /// </summary>
    private void calculateXGapMinWithCrossHeightMin(Gate a_rPreviousGate, float a_fGateCenter, float a_fGateHeight, float a_fCrossHeightMin, out float a_fXGapMinSkyToGround, out float a_fXGapMinGroundToSky, out float a_fGapMinSkyToGround2nd, out float a_fGapMinGroundToSky2nd)
    {
        // cross height min can't be smaller than 2 * safe_zone_radius
        if (a_fCrossHeightMin < 2.0f * GatesCreator.SafeZoneRadius)
        {
            a_fCrossHeightMin = 2.0f * GatesCreator.SafeZoneRadius;
        }

        a_fGapMinSkyToGround2nd = 0.0f;
        a_fGapMinGroundToSky2nd = 0.0f;
        a_fXGapMinSkyToGround = 0.0f;
        a_fXGapMinGroundToSky = 0.0f;

        float topBorder    = a_fGateCenter + a_fGateHeight / 2.0f;
        float bottomBorder = a_fGateCenter - a_fGateHeight / 2.0f;

        List<Obstacle> previousGateObstacles = new List<Obstacle>();
        previousGateObstacles.AddRange(a_rPreviousGate.SkyObstacles);
        previousGateObstacles.AddRange(a_rPreviousGate.GroundObstacles);

        // Pass 0 assumes the new gate starts right at the previous gate's right bound; pass 1 adds
        // one unit width, converted to a screen-height fraction.
        for (int i = 0; i <= 1; i++)
        {
            float fExtent = (i * GatesCreator.UnitWidth / MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.ScreenHeight);
            foreach(Obstacle obstacle in previousGateObstacles)
            {
                // Check ground_to_sky case
                // Check sky_to_ground case
                // caculate delta

                Vector2 crossPoint = obstacle.CrossPoint();
                // Space already between the obstacle's right side and its gate's right bound
                // counts towards the required distance.
                float toGateRightB       = (obstacle.UnitDistanceFromGateRightBoundToObstacleRightBound * GatesCreator.UnitWidth / MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.ScreenHeight);

                float fDistanceFromBorderToCrossObstacle;
                // Two cases are measured diagonally: a sky corner whose y exceeds the new bottom
                // border, and a ground corner whose y is below the new top border. The horizontal
                // part is then sqrt(min² - dy²). For example, min 0.3 and dy 0.18 give 0.24, and
                // 0.04 of existing space leaves 0.2. Once dy reaches min, no gap is needed.
                if ((crossPoint.y > bottomBorder && (obstacle.Position == Obstacle.EPosition.Sky)) ||
                    (crossPoint.y < topBorder    && (obstacle.Position == Obstacle.EPosition.Ground)))
                {
                    // get distance from border to cross point
                    float fDistanceFromBorder = 0.0f;
                    if (obstacle.Position == Obstacle.EPosition.Sky)
                    {
                        fDistanceFromBorder = Mathf.Abs(crossPoint.y - bottomBorder);
                    }
                    else if (obstacle.Position == Obstacle.EPosition.Ground)
                    {
                        fDistanceFromBorder = Mathf.Abs(crossPoint.y - topBorder);
                    }
                    
                    float distance2diff = a_fCrossHeightMin * a_fCrossHeightMin - fDistanceFromBorder * fDistanceFromBorder;
                    if (distance2diff > 0.0f)
                    {
                        fDistanceFromBorderToCrossObstacle = Mathf.Sqrt(distance2diff);
                        fDistanceFromBorderToCrossObstacle -= (fExtent + toGateRightB);
                    }
                    else
                    {
                        fDistanceFromBorderToCrossObstacle = 0.0f;
                    }
                }
                else
                {
                    // Otherwise the whole minimum must be covered horizontally; a negative result
                    // never beats the starting 0.
                    fDistanceFromBorderToCrossObstacle = a_fCrossHeightMin - (fExtent + toGateRightB);
                }

                // valeur max pour xgap
                if (obstacle.Position == Obstacle.EPosition.Sky && i == 0)
                {
                    if (a_fXGapMinSkyToGround < fDistanceFromBorderToCrossObstacle)
                    {
                        a_fXGapMinSkyToGround = fDistanceFromBorderToCrossObstacle;
                    }
                }
                else if (obstacle.Position == Obstacle.EPosition.Sky && i == 1)
                {
                    if (a_fGapMinSkyToGround2nd < fDistanceFromBorderToCrossObstacle)
                    {
                        a_fGapMinSkyToGround2nd = fDistanceFromBorderToCrossObstacle;
                    }
                }
                else if (obstacle.Position == Obstacle.EPosition.Ground && i == 0)
                {
                    if (a_fXGapMinGroundToSky < fDistanceFromBorderToCrossObstacle)
                    {
                        a_fXGapMinGroundToSky = fDistanceFromBorderToCrossObstacle;
                    }
                }
                else if (obstacle.Position == Obstacle.EPosition.Ground && i == 1)
                {
                    if (a_fGapMinGroundToSky2nd < fDistanceFromBorderToCrossObstacle)
                    {
                        a_fGapMinGroundToSky2nd = fDistanceFromBorderToCrossObstacle;
                    }
                }
            }
        }
    }
}
