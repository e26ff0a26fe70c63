using System.Collections.Generic;
using UnityEngine;

/**
 * A button inside a carousel. Its children are moved under a scalable parent,
 * so the button can be hidden and disabled by shrinking it.
 */
abstract class CarouselButton : BKAEventButton
{
	public UILabel label;
	public UISprite sprite;

	// private variables
	bool mActive = true;
	GameObject mScalableParent;
	
	//--------------------------------------------------
	//-------------- Unity Lifecycle -------------------
	//--------------------------------------------------
	
	// Move this button's children into a child that can be set active later
	protected virtual void Awake() 
	{
		mScalableParent = new GameObject("ScalableParent");
		mScalableParent.transform.parent = transform;
		mScalableParent.transform.localPosition = Vector3.zero;
		mScalableParent.transform.localScale = Vector3.one;
		mScalableParent.transform.localRotation = Quaternion.identity;
		
		// Collect first, then reparent: moving a child inside the loop would shift child indices
		// and childCount, so children would be skipped.
		List<Transform> thingsToParent = new List<Transform>();
		Transform child = null;
		
		for (int i = 0; i < transform.childCount; i++) 
		{
			child = transform.GetChild(i);
			
			// The new parent is already a child of this button, so it must be left out or it would
			// be parented to itself.
			if (child != mScalableParent.transform)
			{
				thingsToParent.Add(child);
			}
		}
		
		for (int i = 0; i < thingsToParent.Count; i++) 
		{
			thingsToParent[i].parent = mScalableParent.transform;
		}
	}
	
	//--------------------------------------------------
	//-------------- Event Listeners -------------------
	//--------------------------------------------------
	protected override void OnClick() 
	{
		// While disabled the button is only shrunk, so it can still receive clicks.
		if (mActive) 
		{
			base.OnClick();
		}
	}
	
	protected void OnDrag(Vector2 Delta) 
	{
		// Drags are forwarded even while disabled.
		SendMessageUpwards("Dragging", Delta, SendMessageOptions.DontRequireReceiver);
	}
	
	protected void OnPress(bool Pressing) 
	{
		if (mActive)
		{
			SendMessageUpwards("Pressing", Pressing, SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	//--------------------------------------------------
	//------------ Internal Functions ------------------
	//--------------------------------------------------
	internal void SetEnabled(bool Active)
	{
		if (Active != mActive) 
		{
			// Before Awake the parent is null, so the call is ignored and mActive keeps its old
			// value.
			if (mScalableParent != null) 
			{
				if (Active)
				{
					mScalableParent.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				else 
				{
					mScalableParent.transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
				}
				
				mActive = Active;
			}
		}
	}
}
