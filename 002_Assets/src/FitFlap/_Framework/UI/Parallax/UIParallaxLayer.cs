/*
 * A layer of tiles for the parallax. In Start it works out how many copies of ReferenceElement fit
 * around the centre, derives the four bounds from that count and Size, and lays the copies out on
 * a grid centred on the layer. MoveLayer hands the scroll speed to every tile, and each tile reads
 * the bounds and SpeedFactor back from here to wrap itself. Clean detaches and destroys the tile
 * components and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIParallaxLayer : MonoBehaviour
{
    public ScreenBounds ScreenBounds;
    Transform m_tTransform;
    Vector2 popPositionBeginningOfMap = Vector2.zero;
    Vector2 popPositionEndOfMap = Vector2.zero;
    float m_flLeftBound;
    float m_flRightBound;
    float m_flTopBound;
    float m_flBottomBound;
    public Vector2 SpeedFactor;
    /// <summary>
    /// When set, the tiles go in a single row or column through 0 along the axis with a non-zero
    /// factor, instead of a full grid.
    /// </summary>
    public bool FixedSpeedFactor;
    public Vector2 Size;
    public UIParallaxElement ReferenceElement;
    List<UIParallaxElement> elements = new List<UIParallaxElement>();

    #region Get/Set

    public Vector2 PopPosition
    {
        get
        {
            return popPositionBeginningOfMap;
        }
    }

    public Vector2 WrapPosition
    {
        get
        {
            return popPositionEndOfMap;
        }
    }

    public float LeftBound
    {
        get
        {
            return m_flLeftBound;
        }
    }

    public float RightBound
    {
        get
        {
            return m_flRightBound;
        }
    }

    public float TopBound
    {
        get
        {
            return m_flTopBound;
        }
    }

    public float BottomBound
    {
        get
        {
            return m_flBottomBound;
        }
    }

    #endregion

	#region UnityMono
    public void Clean()
	{
		ReferenceElement.Layer = null;		
		// Destroy on a component removes only the UIParallaxElement components, not their
		// GameObjects.
		Destroy(ReferenceElement);

        for (int iElement = elements.Count - 1; iElement >= 0 && elements.Count > 0; iElement--)
        {
            elements[iElement].Layer = null;

            Destroy(elements[iElement]);            
        }

        elements.Clear();
    }

	private void Start()
    {
        int iHorizontalNumberOfElementsAddedOnEachSideOfTheCenterElement = 0;
        int iVerticalNumberOfElementsAddedOnEachSideOfTheCenterElement = 0;
        calculateBounds(out iHorizontalNumberOfElementsAddedOnEachSideOfTheCenterElement, out iVerticalNumberOfElementsAddedOnEachSideOfTheCenterElement);
        generateElements(iHorizontalNumberOfElementsAddedOnEachSideOfTheCenterElement, iVerticalNumberOfElementsAddedOnEachSideOfTheCenterElement);
    }

    public void MoveLayer(Vector2 a_f2ScrollingSpeed)
    {
        foreach (UIParallaxElement element in elements)
        {
            element.MoveElement(a_f2ScrollingSpeed);
        }
    }
    #endregion

    private void Awake()
    {
        // Cached in Awake because Start, which runs later, parents the tiles to it.
        m_tTransform = transform;
	}	

	private void calculateBounds(out int a_iHorizontalNumberOfElementsAddedOnEachSideOfTheCenterElement, out int a_iVerticalNumberOfElementsAddedOnEachSideOfTheCenterElement)
    {
        //assume camera position is at (0, 0, 0)

        a_iHorizontalNumberOfElementsAddedOnEachSideOfTheCenterElement = 0;
        a_iVerticalNumberOfElementsAddedOnEachSideOfTheCenterElement = 0;

        // Without a ScreenForegroundBounds instance both counts stay 0, the bounds collapse to 0,
        // and at most one tile is placed, at the origin.
        if (MonoBehaviourSingleton<ScreenForegroundBounds>.Instance != null)
        {
            // Tiles on each side = floor(ceil(screen / Size) / 2) + 1. A width of 1000 with Size.x
            // 300 gives ceil 4, half 2, plus 1 = 3, so the bounds become ±900.
            a_iHorizontalNumberOfElementsAddedOnEachSideOfTheCenterElement = Mathf.FloorToInt(Mathf.Ceil(ScreenBounds.ScreenWidth / Size.x) / 2) + 1;
            a_iVerticalNumberOfElementsAddedOnEachSideOfTheCenterElement = Mathf.FloorToInt(Mathf.Ceil(ScreenBounds.ScreenHeight / Size.y) / 2) + 1;
        }
    }

    private void generateElements(int a_iHorizontalNumberOfElementsAddedOnEachSideOfTheCenterElement, int a_iVerticalNumberOfElementsAddedOnEachSideOfTheCenterElement)
    {                
        m_flLeftBound = -a_iHorizontalNumberOfElementsAddedOnEachSideOfTheCenterElement * Size.x;
        m_flRightBound = a_iHorizontalNumberOfElementsAddedOnEachSideOfTheCenterElement * Size.x;
        m_flTopBound = a_iVerticalNumberOfElementsAddedOnEachSideOfTheCenterElement * Size.y;
        m_flBottomBound = -a_iVerticalNumberOfElementsAddedOnEachSideOfTheCenterElement * Size.y;
        if (!FixedSpeedFactor)
        {
            // The half-size margin keeps a position lying on the upper bound even if repeated
            // float addition lands slightly above it. A grid has (2n + 1) * (2m + 1) tiles: 3 and
            // 2 per side give 7 * 5 = 35.
            for (float xPosition = m_flLeftBound; xPosition < (m_flRightBound + (Size.x / 2)); xPosition += Size.x)
            {
                for (float yPosition = m_flBottomBound; yPosition < (m_flTopBound + (Size.y / 2)); yPosition += Size.y)
                {
                    elements.Add(createElement(xPosition, yPosition));
                }
            }
        }
        else
        {
            // With both factors 0 nothing is built; with both non-zero neither branch below runs,
            // so no tiles are built either.
            if (SpeedFactor.x == 0 && SpeedFactor.y == 0)
            {
                return;
            }

            if (SpeedFactor.x == 0)
            {
                float xPosition = 0f;
                for (float yPosition = m_flBottomBound; yPosition < (m_flTopBound + (Size.y / 2)); yPosition += Size.y)
                {
                    elements.Add(createElement(xPosition, yPosition));
                }

            }
            else if (SpeedFactor.y == 0)
            {
                float yPosition = 0f;
                for (float xPosition = m_flLeftBound; xPosition < (m_flRightBound + (Size.x / 2)); xPosition += Size.x)
                {
                    elements.Add(createElement(xPosition, yPosition));
                }
            }
        }
            
    }

    UIParallaxElement createElement(float a_fXPosition, float a_fYPosition)
    {
        UIParallaxElement element = null;
        if (elements.Count == 0)
        {
            // The first tile is ReferenceElement itself and later ones are copies of its
            // GameObject, so the reference is part of the list that MoveLayer and Clean walk.
            element = ReferenceElement;
        }
        else
        {
            if (ReferenceElement != null)
            {
                GameObject CloudObject = Instantiate(ReferenceElement.gameObject);
                element = CloudObject.GetComponent<UIParallaxElement>();
            }
        }
        if (element != null)
        {
            // Each tile is re-parented under the layer, its local transform is reset, and its
            // Layer is set so MoveElement can read the bounds and speed factors.
            element.ElementTransform.parent = m_tTransform;
            element.ElementTransform.localPosition = new Vector3(a_fXPosition, a_fYPosition, 0);
            element.ElementTransform.localRotation = Quaternion.identity;
            element.ElementTransform.localScale = Vector3.one;
            element.Layer = this;
        }            
        
        return element;
    }
}
