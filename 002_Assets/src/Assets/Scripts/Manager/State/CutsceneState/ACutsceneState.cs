using System.Collections.Generic;

/// <summary>
/// Specificities of a state that plays a cutscene. 
/// </summary>
public abstract class ACutsceneState : AEventState
{
	
	public List<CinematicHolder> animations;
	
	/// <summary>
	/// The state duration.
	/// </summary>
	public float stateDuration = 3f;
	
	/// <summary>
	/// The current time elapsed.
	/// </summary>
	float _currentTime;
	
	#region Properties
	
	/// <summary>
	/// Unique identifier of a cutscene state.
	/// </summary>
	/// <value>
	/// The id.
	/// </value>
	internal override int StateId
	{
		// Every cutscene state reports 2001 unless a subclass overrides it.
		get { return 2001; }
	}
	
	#endregion Properties
	
	#region AGameState implementation
	
		
	/// <summary>
	/// Init members.
	/// </summary>
	internal override void EnterState()
	{
		base.EnterState();
		_currentTime = 0f;
	}
	
	/// <summary>
	/// Gotoes the next state in the list.
	/// </summary>
	/// <returns>The next state id.</returns>
	internal override int UpdateState()
	{
		// Time accumulates from deltaTime; each frame every animation receives the total elapsed
		// time and decides for itself whether to trigger.
		_currentTime += UnityEngine.Time.deltaTime;
		
		BrowseAnimations();
		
		// With no OutState the cutscene never ends by itself; otherwise it leaves on the first
		// update once the timer passes stateDuration.
		if( OutState != null )
			if( _currentTime > stateDuration )
				return OutState.StateId;
		
		return base.UpdateState();
	}
	
	/// <summary>
	/// Leaves the state.
	/// </summary>
	internal override void ExitState()
	{
		base.ExitState();
	}
	
	void BrowseAnimations()
	{
		foreach( CinematicHolder animation in animations )
		{
			animation.TriggerAnimation( _currentTime );
		}
	}
	
	#endregion AGameState implementation
}
