/*
 * One tile of a parallax layer. Each MoveElement call shifts it by the scroll speed times
 * Time.deltaTime times its layer's SpeedFactor. It then wraps the tile to the far side when the
 * tile passes the layer's bound in the direction of travel. Layer must be set before the first
 * move, as UIParallaxLayer.createElement does.
 */
using UnityEngine;

public class UIParallaxElement : MonoBehaviour
{
    public UIParallaxLayer Layer;

    Transform m_tTransform;

    public Transform ElementTransform
    {
        get
        {
            return m_tTransform;
        }
        set
        {
            m_tTransform = value;
        }
    }

    public void MoveElement(Vector2 a_f2ScrollingSpeed)
    {
        Vector3 f3LayerPosition = m_tTransform.localPosition;
        f3LayerPosition.x += a_f2ScrollingSpeed.x * Time.deltaTime * Layer.SpeedFactor.x;
        f3LayerPosition.y += a_f2ScrollingSpeed.y * Time.deltaTime * Layer.SpeedFactor.y;

        EParallaxMotion eHorizontalMotion;
        EParallaxMotion eVerticalMotion;
        // Unity's Mathf.Sign returns 1 for 0, so a zero speed counts as Right or Up; the != 0
        // checks below keep such an axis from wrapping.
        float flHorizontalMouvementSpeedSign = Mathf.Sign(a_f2ScrollingSpeed.x * Layer.SpeedFactor.x);
        float flVerticalMouvementSpeedSign = Mathf.Sign(a_f2ScrollingSpeed.y * Layer.SpeedFactor.y);

        if (flHorizontalMouvementSpeedSign == 1)
        {
            eHorizontalMotion = EParallaxMotion.Right;
        }
        else
        {
            eHorizontalMotion = EParallaxMotion.Left;
        }
        if (flVerticalMouvementSpeedSign == 1)
        {
            eVerticalMotion = EParallaxMotion.Up;
        }
        else
        {
            eVerticalMotion = EParallaxMotion.Down;
        }

        if (a_f2ScrollingSpeed.x * Layer.SpeedFactor.x != 0)
        {
            f3LayerPosition.x = wrapPositionX(f3LayerPosition.x, eHorizontalMotion, flHorizontalMouvementSpeedSign);
        }
        if (a_f2ScrollingSpeed.y * Layer.SpeedFactor.y != 0)
        {
            f3LayerPosition.y = wrapPositionY(f3LayerPosition.y, eVerticalMotion, flVerticalMouvementSpeedSign);
        }

        m_tTransform.localPosition = f3LayerPosition;
    }

    float wrapPositionX(float a_fXPosition, EParallaxMotion a_eMotion, float a_fHorizontalMouvementSpeedSign)
    {
        float newXPosition = a_fXPosition;

        if (a_eMotion == EParallaxMotion.Right && Layer.SpeedFactor.x != 0)
        {
            if (a_fXPosition > Layer.RightBound)
            {
                // Overshoot past the right bound reappears beyond the left one. With Size.x 100
                // and bounds of ±200, x 203 moving right becomes -200 - 100 + 3 = -297. Moving
                // left, -203 becomes 200 + 100 - 3 = 297.
                newXPosition = Layer.LeftBound - Layer.Size.x + a_fHorizontalMouvementSpeedSign * Mathf.Abs(a_fXPosition - Layer.RightBound);
            }
        }
        else if (a_eMotion == EParallaxMotion.Left && Layer.SpeedFactor.x != 0)
        {
            if (a_fXPosition < Layer.LeftBound)
            {
                newXPosition = Layer.RightBound + Layer.Size.x + a_fHorizontalMouvementSpeedSign * Mathf.Abs(a_fXPosition - Layer.LeftBound);
            }
        }

        return newXPosition;
    }

    float wrapPositionY(float a_fYPosition, EParallaxMotion a_eMotion, float a_fVerticalMouvementSpeedSign)
    {
        float newYPosition = a_fYPosition;

        if (a_eMotion == EParallaxMotion.Up)
        {
            if (Layer.SpeedFactor.y != 0 && a_fYPosition > Layer.TopBound)
            {
                // The vertical wrap mirrors the horizontal one, using TopBound, BottomBound and
                // Size.y.
                newYPosition = Layer.BottomBound - Layer.Size.y + a_fVerticalMouvementSpeedSign * Mathf.Abs(a_fYPosition - Layer.TopBound);
            }
        }
        else if (a_eMotion == EParallaxMotion.Down && Layer.SpeedFactor.y != 0)
        {
            if (a_fYPosition < Layer.BottomBound)
            {
                newYPosition = Layer.TopBound + Layer.Size.y + a_fVerticalMouvementSpeedSign * Mathf.Abs(a_fYPosition - Layer.BottomBound);
            }
        }

        return newYPosition;
    }

    private void Awake()
    {
        // Cached in Awake, before the layer's Start reads ElementTransform in createElement.
        m_tTransform = transform;
    }
}
