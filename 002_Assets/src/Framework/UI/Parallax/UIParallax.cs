/*
 * Holds the parallax layers and one scroll speed. MoveParallax passes the speed to each non-null
 * layer, Reset restores the speed captured in Awake, and Clean destroys every layer's tiles and
 * layer components.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIParallax : MonoBehaviour
{
	public Vector2 ScrollingSpeed; // World unit/s
	
    public List<UIParallaxLayer> Layers;

    protected Vector2 m_f2InitialScrollingSpeed;

    #region Mono

    private UIParallax()
    {
    }

	public void Clean()
	{
        for (int iLayer = Layers.Count - 1; iLayer >= 0 && Layers.Count > 0 ; iLayer--)
		{
            Layers[iLayer].Clean();

            Destroy(Layers[iLayer]);
        }
        Layers.Clear();
    }

	public void Reset()
	{
		ScrollingSpeed = m_f2InitialScrollingSpeed;
	}
	
	private void Awake()
	{
		// Captures the Inspector value so that Reset can undo later changes to ScrollingSpeed.
		m_f2InitialScrollingSpeed = ScrollingSpeed;
	}
	
	public void MoveParallax() 
	{
        for (int iLayer = 0; iLayer < Layers.Count; iLayer++)
		{
            if (Layers[iLayer] != null)
			{
                Layers[iLayer].MoveLayer(ScrollingSpeed);
            }		
		}
	}
	#endregion
}
