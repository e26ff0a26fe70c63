/*
 * Drives a carousel of fixed button slots over elements that subclasses supply through
 * InitializeElementList, GetElementCount and SetButton. UpdateMenu puts the selected element in
 * the middle slot and its neighbours on either side. ScrollNext and ScrollPrevious change the
 * selection at once, then Update plays the left or right tween group from 0 to 1. Dragging and
 * Pressing instead feed a sliding state, where UpdateSliding moves the same progress value, steps
 * the selection each time it passes 1, and brakes and recentres. Both paths share m_tween_p and
 * the State property.
 */
using UnityEngine;
using System.Collections.Generic;

abstract class CarouselBase : BKMenuPanel {

	#region UI members
	[Tooltip("The list of CarouselButton object contained in the Carousel.")]
	public CarouselButton[] Buttons;	
	#endregion

	#region gameConfig members
	[Tooltip("The direction of the input the Carousel should respond to.")]
	public CarouselDirection Direction;
	/// <summary>
	/// Dragging divides the drag distance, scaled to a 768-pixel-high reference, by this value to
	/// get progress. On a 1536-high screen the ratio is 0.5, so a 710-pixel drag gives 710 × 0.5 /
	/// 355 = 1, one full element step.
	/// </summary>
	[Tooltip("The translation multiplier used to know the position of each CarouselButton while rotating the Carousel. " +
	         "The TweenPosition attributes of each CarouselButton should be multiple of this number to prevent any visual glitchs.")]
	public float TweenDisplacementFactor = 355;
	
	[Tooltip("Whether or not this Carousel should loop, meaning the an end's button will be recycle to become the other end's one.")]
	public bool loopingCarousel = true;
	#endregion
	protected enum CarouselState {
		Idle										=	0,
		ScrollingForward							=	1,
		ScrollingBackward							=	2,
		Dragging2									=	3,
		Settling									=	4,
		Stopped										=	5
	}
	internal enum CarouselDirection {
		Horizontal									=	0,
		Vertical									=	1
	}

	#region  Protected members
	/// <summary>
	/// Slot that shows selectedIndex. Awake sets it to Buttons.Length / 2, so both 5 and 4 buttons
	/// give slot 2.
	/// </summary>
	protected int centerIndex;
	protected int selectedIndex;
	/// <summary>
	/// Length in seconds of a button scroll. m_tween_t counts time into it, and m_tween_p is the 0
	/// to 1 progress shared with dragging.
	/// </summary>
	private float m_tweenDuration = 0.35f;
	private float m_tween_t;
	private float m_tween_p;
	/// <summary>
	/// Change it through State so OnStateChanged runs. The setter skips the callback when the value
	/// is unchanged.
	/// </summary>
	protected CarouselState currentState;
	List<UITweener> m_tabTweenLeft = new List<UITweener>();
	List<UITweener> m_tabTweenRight = new List<UITweener>();

	protected CarouselState State
	{
		get { return currentState; }
		set { if(currentState != value){currentState = value;OnStateChanged();} }
	}

	protected abstract void InitializeElementList();
	protected abstract int GetElementCount();
	protected abstract void SetButton(int ButtonIndex,int CurrentElement);
	#endregion

	#region State Machine members
	private bool m_slidingLeft = true;
	private bool m_isFirstTransition = true;
	/// <summary>
	/// Awake sets both ratios to 768 divided by the screen resolution height, so a 1080-high screen
	/// gives about 0.711.
	/// </summary>
	private Vector2 m_screenResolution = new Vector2();
	private float m_windowRatio = 1.0f;
	private float m_heightRatio = 1.0f;
	private float m_slidingSpeed;
	private bool m_inertiaActive = false;
	private bool m_isDragging;
	private float m_scaleFactor;
	/// <summary>
	/// Makes UpdateSliding add m_scaleFactor only once per Dragging call, however many frames pass
	/// in between.
	/// </summary>
	private bool m_tweenAppliedThisFrame = true;
	#endregion


	protected override void Awake () {

		m_screenResolution = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
		m_windowRatio = 768.0f / m_screenResolution.y;
		m_heightRatio = 768.0f/ m_screenResolution.y;
		centerIndex = Buttons.Length/2;
		InitializeTweeners ();
		base.Awake ();
	}

	// Update is called once per frame
	protected virtual void Update () 
	{
		// Timed scroll: progress is elapsed time over 0.35 s, clamped, so 0.175 s gives 0.5.
		// ScrollingBackward drives group 1, and reaching 1 returns the carousel to Idle.
		if(currentState == CarouselState.ScrollingBackward ||
			currentState == CarouselState.ScrollingForward)
		{
			m_tween_t += Time.deltaTime;
			m_tween_p = m_tween_t / m_tweenDuration;
			m_tween_p = Mathf.Clamp01(m_tween_p);

			UpdateTweeners(currentState == CarouselState.ScrollingBackward,m_tween_p);

			if( m_tween_p >= 1.0f)
			{
				State = CarouselState.Idle;
			}
				
		}

		if(currentState == CarouselState.Dragging2)
		{
			UpdateSliding ();
		}
	
	}

	protected void OnEnable(){
		StopCarousel ();
		InitializeElementList();
		UpdateMenu(selectedIndex);
	}
	
	/// <summary>
	/// Slots whose element index falls outside 0 to count-1 are disabled, which is how a
	/// non-looping carousel shows empty slots past its ends. Missing or null slots are skipped.
	/// </summary>
	private void SetButtonCheck(int ButtonIndex,int CurrentElement)
	{
		if(Buttons != null)
		{
			if(ButtonIndex < Buttons.Length)
			{
				if(Buttons[ButtonIndex] != null)
				{
					if(CurrentElement >= 0 && CurrentElement < GetElementCount())
					{
						Buttons[ButtonIndex].SetEnabled(true);
						SetButton(ButtonIndex,CurrentElement);
					}
					else
					{
						Buttons[ButtonIndex].SetEnabled(false);
					}
				}
			}
		}

	}

	/// <summary>
	/// Walks outward from the centre slot one element per slot, wrapping when looping. With 5
	/// buttons, 4 elements and SelectedElement 0, looping fills the slots with 2, 3, 0, 1, 2.
	/// Without looping, the two left slots get -1 and -2 and are disabled. A negative
	/// SelectedElement changes nothing.
	/// </summary>
	protected virtual void UpdateMenu(int SelectedElement)
	{
		int MaxCount = GetElementCount();
		if(SelectedElement < 0 || MaxCount < 0)
			return;

		int IndexElem = SelectedElement;

		SetButtonCheck(centerIndex,IndexElem);
		for(int i = centerIndex - 1;i >=0;--i)
		{
			--IndexElem;
			if(IndexElem < 0 && loopingCarousel)
			{
				IndexElem = MaxCount - 1;
			}
			SetButtonCheck(i,IndexElem);
		}

		IndexElem = SelectedElement;
		for(int i = centerIndex + 1; i < Buttons.Length; ++i)
		{
			++IndexElem;
			if(IndexElem > MaxCount - 1 && loopingCarousel)
			{
				IndexElem = 0;
			}
			SetButtonCheck(i,IndexElem);
		}

		selectedIndex = SelectedElement;
	}

	void InitializeTweeners()
	{
		// Forces linear easing, sorts tween groups 1 and 2 into the left and right lists, and
		// disables every tweener so it moves only when sampled.
		UITweener[] tabTweens = GetComponentsInChildren<UITweener>();

		for(int i = 0; i < tabTweens.Length ; ++i)		
		{
			tabTweens[i].method = UITweener.Method.Linear;

			if(tabTweens[i].tweenGroup == 1)
			{
				m_tabTweenLeft.Add(tabTweens[i]);
			
			} else if(tabTweens[i].tweenGroup == 2) 
			{
				m_tabTweenRight.Add(tabTweens[i]);
			}
			tabTweens[i].StopAllCoroutines();
			tabTweens[i].enabled = false;
		}
	}

	/// <summary>
	/// Ignored unless Idle. The selection changes first, group 1 is reset to its start, and Update
	/// then plays it to 1.
	/// </summary>
	internal void ScrollNext () {
		if (currentState == CarouselState.Idle) {
			GoToNextIndex (1);
			for( int i = 0; i < m_tabTweenLeft.Count; ++i)
			{
				m_tabTweenLeft[i].Sample(0.0f, false);	
			}	
			
			State = CarouselState.ScrollingBackward;
		}
	}

	internal void ScrollPrevious () {
		if (currentState == CarouselState.Idle) {
			GoToNextIndex (-1);
			for( int i = 0; i < m_tabTweenRight.Count; ++i)
			{
				m_tabTweenRight[i].Sample(0.0f, false);	
			}
			
			State = CarouselState.ScrollingForward;
		}
	}

	// Go to the next element index
	void GoToNextIndex(int Step)
	{

		// With 4 elements, stepping +1 from 3 gives 0 when looping. Without looping it stays at 3,
		// stops sliding and marks progress complete. The scroll timer is reset and the
		// first-transition flag cleared before the redraw.
		int IndexNext = selectedIndex + Step;

		bool bLimitReached = false;
		if( IndexNext < 0)
		{
			IndexNext = loopingCarousel ? GetElementCount() - 1 : 0;
						
			bLimitReached = true;
		} else if(IndexNext > GetElementCount() - 1)
		{
			IndexNext = loopingCarousel ? 0 :GetElementCount() - 1;
					
			bLimitReached = true;
		}

		if(bLimitReached && !loopingCarousel)
		{
			m_slidingSpeed = 0.0f;
			m_tween_p = 1.0f;
			
		}

		m_tween_t = 0.0f;
		m_isFirstTransition = false;

		UpdateMenu(IndexNext);
	}

	//update every UITween 
	void UpdateTweeners(bool GoLeft, float Factor)
	{
		List<UITweener> tabTween = new List<UITweener>();

		if(GoLeft)
			tabTween = m_tabTweenLeft;
		else
			tabTween = m_tabTweenRight;

		if(tabTween != null)
		{
			for( int i = 0; i < tabTween.Count; ++i)
			{
				tabTween[i].Sample(m_tween_p, true);	
			}
		}
	}

	/// <summary>
	/// Horizontal uses x and vertical uses -y, so an upward move counts as sliding left. On a
	/// 768-high screen a 71-pixel move gives 71 / 355 = 0.2 progress, which at 60 frames per second
	/// is a speed of 12 per second.
	/// </summary>
	public void Dragging(Vector2 Delta)
	{
		float DeltaRef = 0.0f;
		float RatioRef = 0.0f;

		if(Direction == CarouselDirection.Horizontal)
		{
			DeltaRef = Delta.x;
			RatioRef = m_windowRatio;
		}
		else
		{
			DeltaRef = -Delta.y;
			RatioRef = m_heightRatio;
		}

		bool bCanDrag = true;

		// Without looping, a drag further past the last or first element is refused once progress
		// is nearly complete.
		if(!loopingCarousel)
		{
			if ((DeltaRef < 0  && selectedIndex >= GetElementCount() - 1  && m_slidingLeft) // first element left
            	|| (DeltaRef > 0 && selectedIndex <= 0 && !m_slidingLeft)) // last element right
				{
					if(m_tween_p > 0.99f)
					{
						bCanDrag = false;
					}
						
				}
		}

		if(bCanDrag)
		{
			State = CarouselState.Dragging2; // launching sliding transition
			m_scaleFactor = Mathf.Abs(DeltaRef) * RatioRef /TweenDisplacementFactor;
			m_slidingSpeed = m_scaleFactor / Time.deltaTime;
			bool slidingLeft = DeltaRef < 0;
            // On a change of direction, or on the first drag, progress is mirrored (0.3 becomes
            // 0.7) to suit the other tween group. Except on the first drag, the selection also
            // steps back against the old direction.
            if (slidingLeft != this.m_slidingLeft || m_isFirstTransition) {
                m_tween_p = 1.0f - m_tween_p;
                if (!m_isFirstTransition)
                    this.GoToNextIndex (this.m_slidingLeft?-1: 1);

            }

            this.m_slidingLeft = slidingLeft;

			this.m_isDragging = true;
			this.m_tweenAppliedThisFrame = false;
		}
	}


	void UpdateSliding()
	{
		if (this.m_isDragging){
			if (!this.m_tweenAppliedThisFrame) {
				this.m_tweenAppliedThisFrame = true;
				if(!loopingCarousel) // if we are at the limit of the carousel
	            {
	                if (this.m_tween_p + m_scaleFactor > 1.0f)
	                {
	                    if(selectedIndex >= GetElementCount() - 1  && m_slidingLeft) // first element left
	                    {
	                         m_tween_p = 1.0f;
	                    } else if (selectedIndex <= 0 && !m_slidingLeft)
	                    { // last element right
	                        m_tween_p = 1.0f;
	                    } else
	                        m_tween_p += m_scaleFactor;
	                } else
	                    m_tween_p += m_scaleFactor;
				
				}else
	                m_tween_p += m_scaleFactor;
				
			}
		} else
			m_tween_p += m_slidingSpeed * Time.deltaTime;

		// Each whole unit of progress steps one element in the slide direction and damps the
		// speed, so 1.3 becomes 0.3 with one step.
		while(m_tween_p > 1.0f){
			m_tween_p--;
			if (this.m_slidingLeft) { this.GoToNextIndex (1); }
			else { this.GoToNextIndex (-1); }
            ComputeInertia (ref m_slidingSpeed, 0, m_slidingSpeed * 2);
		}

		// Free coasting loses 3 × max(speed, 1) per second, so a speed of 12 at 60 frames per
		// second drops to 11.4 in one frame. While pressed, the 10000 rate stops it almost at
		// once.
		if(m_slidingSpeed > 0)
			m_slidingSpeed -= Time.deltaTime * (!this.m_inertiaActive ? 3.0f * (m_slidingSpeed > 1 ? m_slidingSpeed : 1.0f) : 10000f);

		if(m_slidingSpeed < 0.005f) //after an ammount of time the motion stop and the carousel recenter itself
			m_slidingSpeed = 0.0f;

		// Below speed 2, with no press and no drag, progress eases to the nearer of 0 and 1 and
		// snaps when within 0.001.
		if(!m_inertiaActive && !m_isDragging && m_slidingSpeed < 2.0f) // recentering the carousel
        {
			if(m_tween_p > 0.5f)
			{
                ComputeInertia(ref m_tween_p , 1,(1.0f - m_tween_p)/1.5f);
				if(m_tween_p >= 0.999f)
				{
					m_tween_p = 1.0f;
					m_slidingSpeed = 0;
				}	
			} else {
                ComputeInertia(ref m_tween_p , 0,m_tween_p/1.5f);
				if(m_tween_p <= 0.001f)
				{
					m_tween_p = 0.0f;
					m_slidingSpeed = 0;
				}
			}
        }

		if(m_slidingSpeed == 0)
		{
			// Progress 0 is turned into 1 on the element one step against the slide direction, so
			// a finished slide rests in Idle at progress 1.
			if(m_tween_p == 0.0f || m_tween_p >= 1.0f)
			{
				if(m_tween_p == 0.0f){ // alignement issue 
					m_tween_p = 1;
					GoToNextIndex(this.m_slidingLeft?-1:1);
				}
				if (!this.m_inertiaActive) { this.State = CarouselState.Idle; }
			}
		}

		UpdateTweeners(m_slidingLeft , m_tween_p);

	}

	/// <summary>
	/// Blends v0 toward v1 with weight 1 / (t0 / deltaTime + 0.5). At 60 frames per second, t0 =
	/// 0.133 gives 8, so progress 0.8 becomes (0.8 × 7.5 + 1) / 8.5 ≈ 0.824. A t0 of half a frame
	/// or less sets v0 to v1.
	/// </summary>
	void ComputeInertia(ref float v0, float v1, float t0)
	{
		float deltaTime = Time.deltaTime;
	    float MinInertia = Mathf.Max(t0, 0.5f * deltaTime) / deltaTime;
	    v0 = (v0 * (MinInertia - 0.5f) + v1) / (MinInertia + 0.5f);
	}

	/// <summary>
	/// Outside a drag, the press flag sets inertia, which brakes coasting and blocks recentring.
	/// Any call during a drag ends the drag and clears inertia, so coasting begins.
	/// </summary>
	public void Pressing(bool Pressing)
	{
		if (!m_isDragging)
        {
            m_inertiaActive = Pressing;
        }
        else
        {
            m_inertiaActive = false;
            m_isDragging = false;
        }
	}

	protected virtual void OnStateChanged ()
	{

	}

	/// <summary>
	/// Forces progress 1 and zero speed, then runs one step of the current mode. A timed scroll
	/// samples its end and goes Idle; a slide goes Idle unless a press or a pending drag delta
	/// remains.
	/// </summary>
	protected void StopCarousel()
	{
		if(currentState != CarouselState.Idle)
		{
			m_tween_p = 1.0f;
			m_slidingSpeed = 0;
		
			if(currentState == CarouselState.ScrollingBackward ||
			   currentState == CarouselState.ScrollingForward)
			{
				
				UpdateTweeners(currentState == CarouselState.ScrollingBackward,m_tween_p);
				
				if( m_tween_p >= 1.0f)
				{
					State = CarouselState.Idle;
				}
				
			}
			
			if(currentState == CarouselState.Dragging2)
			{
				UpdateSliding ();
			}
			
		}
	}
}
