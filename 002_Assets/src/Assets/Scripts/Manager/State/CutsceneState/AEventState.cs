using UnityEngine;
using Core;

/// <summary>
/// Describe a game state that expects a specific event as a trigger for the OutState.
/// </summary>
public abstract class AEventState : AGameState
{
	/// <summary>
	/// The enum defining what event to listen on as a trigger out of the state.
	/// Set to none if filled by the eventKey.
	/// </summary>
	[HideInInspector]
	public BKEventType eventType = BKEventType.Next;

	/// <summary>
	/// The string defining what event to listen on as a trigger out of the state.
	/// Leave empty if the enum eventType is provided.
	/// </summary>
	[HideInInspector]
	public string eventKey = "";
	
	/// <summary>
	/// Listen for the event that triggers the way out of the state.
	/// </summary>
	protected override void RegisterForEvents()
	{
		base.RegisterForEvents();
		// Register and unregister must take the same branch. Changing eventType or eventKey while
		// subscribed leaves the first handler subscribed.
		if( eventType != BKEventType.None )
		{
			ServiceLocator<GameContext>.Instance.EventManager.Subscribe( eventType, OnEventTriggered );
		}
		else
		{
			ServiceLocator<GameContext>.Instance.EventManager.Subscribe( eventKey, OnEventTriggered );
		}
	}

	/// <summary>
	/// Unregister the events.
	/// </summary>
	protected override void UnregisterForEvents()
	{
		base.UnregisterForEvents();
		if( eventType != BKEventType.None )
		{
			ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( eventType, OnEventTriggered );
		}
		else
		{
			ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe( eventKey, OnEventTriggered );
		}
	}
	
	/// <summary>
	/// Requests the out state.
	/// </summary>
	/// <param name="args">Arguments.</param>
	internal void OnEventTriggered( BKEventParameter args )
	{
		// Only records the request; nothing here leaves the state at once.
		_requestedStateId = OutState.StateId;
	}
}
