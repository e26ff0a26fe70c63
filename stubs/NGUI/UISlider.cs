// Stand-in for NGUI's UISlider: a bar whose value runs from 0 to 1; a change of value runs onChange, as dragging
// its thumb does.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float clamped = Mathf.Clamp01(value);
			if (clamped == mValue) return;
			mValue = clamped;
			EventDelegate.Execute(onChange);
		}
	}
}
