using UnityEngine;
using Core;

/// <summary>
/// Specificities of a state that integrates gestures debug hooks.
/// </summary>
class DebugGestureState : AGameState
{
	#region Fields
	
	/// <summary>
	/// The list of gestures.
	/// </summary>
	public MotionGesture[] gestures;
	
	/// <summary>
	/// Reference to the debug panel.
	/// </summary>
	private DebugPanel debugPanel;
	
	#endregion Fields

	#region Properties
    
	/// <summary>
	/// Unique identifier of this state.
	/// </summary>
	/// <value>
	/// The id.
	/// </value>
	internal override int StateId
	{
		get { return 2003; }
	}
	
	#endregion Properties

	#region AGameState implementation
	
	/// <summary>
	/// Init members.
	/// </summary>
	internal override void EnterState()
	{
		base.EnterState();
		// The panel must be a DebugPanel.
		debugPanel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel( "DebugPanel" ) as DebugPanel;
		// Gesture i gets display i, so displays needs at least as many entries as gestures.
		for( int i = 0; i < gestures.Length; i++ )
		{
			gestures[i].debugDisplay = debugPanel.displays[i];
		}
	}
	
	/// <summary>
	/// Gotoes the parent post check.
	/// </summary>
	/// <returns>The next state id.</returns>
	internal override int UpdateState()
	{
		return base.UpdateState();
	}
	
	/// <summary>
	/// Leaves the state.
	/// </summary>
	internal override void ExitState()
	{
		base.ExitState();
	}
	
	#endregion AGameState implementation
}
