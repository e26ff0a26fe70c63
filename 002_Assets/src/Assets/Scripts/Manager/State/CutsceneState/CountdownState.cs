using UnityEngine;
using Core;

/// <summary>
/// Specificities of the countdown state.
/// A timed cutscene that should not be used as such since it does not trigger any game mechanism.
/// It is an example for a timed start screen.
/// </summary>
public class CountdownState : AGameState
{
	/// <summary>
	/// The countdown duration.
	/// </summary>
	public float countdownDuration = 3f;
	/// <summary>
	/// The post countdown duration.
	/// </summary>
	public float postCountdownDuration = 1f;
	/// <summary>
	/// The color sequence.
	/// </summary>
	public Color[] colorLerp;

	/// <summary>
	/// The current time elapsed.
	/// </summary>
	internal float countdownElapsed;

	/// <summary>
	/// The countdown panel.
	/// </summary>
	internal CountdownLabelPanel countdownLabel;

	bool hasStarted = false;
	int countDownValue;

	/// <summary>
	/// The whole state lasts the countdown plus the post phase: with 3 s + 1 s it leaves after 4 s.
	/// </summary>
	internal virtual float TotalDuration
	{
		get
		{
			return countdownDuration + postCountdownDuration;
		}
	}


	#region Properties
	
	/// <summary>
	/// The id of the state.
	/// </summary>
	/// <value>The identifier.</value>
	internal override int StateId
	{
		get { return 2002; }
	}
	
	#endregion Properties
	
	#region AGameState implementation
	
	/// <summary>
	/// Init members.
	/// </summary>
	internal override void EnterState()
	{
		base.EnterState();
		countdownLabel = ServiceLocator<GameContext>.Instance.panelManager.GetPanel( "CountdownPanel" ) as CountdownLabelPanel;
		countdownElapsed = 0f;
		hasStarted = false;
		// Starts at the first number shown, so no sound plays on the first frame: ceil(3 - 0) = 3.
		countDownValue = UnityEngine.Mathf.CeilToInt(countdownDuration - countdownElapsed);
	}
	
	/// <summary>
	/// Manages the countdown and stop it, manages the color ref to pick up the iteration at best for the number of step in the array.
	/// </summary>
	/// <returns>The next state id.</returns>
	internal override int UpdateState()
	{
		// The clamp keeps elapsed within [0, TotalDuration].
		countdownElapsed = UnityEngine.Mathf.Clamp( countdownElapsed + UnityEngine.Time.deltaTime,
		                                      0f,
		                                      TotalDuration );

		if( countdownElapsed >= TotalDuration )
		{
			return OutState.StateId;
		}
		else if( countdownElapsed <= countdownDuration )
		{
			// fadeTime runs from 1 down to 0 over the countdown. With 4 colors, 3 s and 1 s
			// elapsed: fadeTime 0.667, colorFadeId 2, lerpTime (0.667 % 0.25) * 4 = 0.667,
			// blending color 2 into 3. At fadeTime 1 the id is 4, which wraps to color 0 with
			// lerpTime 0.
			float fadeTime = ( countdownDuration - countdownElapsed ) / countdownDuration;
			int colorFadeId = UnityEngine.Mathf.FloorToInt( fadeTime * colorLerp.Length );
			float lerpTime = fadeTime != 1f
				? (fadeTime % ( 1f / colorLerp.Length )) * colorLerp.Length
					: 0f;

			UnityEngine.Color lerpColor = UnityEngine.Color.Lerp( colorLerp[ colorFadeId % colorLerp.Length ],
			                                                     colorLerp[ ( colorFadeId + 1 ) % colorLerp.Length ],
			                                                     lerpTime );

			countdownLabel.ShowCount( UnityEngine.Mathf.CeilToInt(countdownDuration - countdownElapsed), lerpColor );
			// The sound plays once each time the shown whole number changes.
			if( countDownValue != UnityEngine.Mathf.CeilToInt(countdownDuration - countdownElapsed) )
			{
				int patternid = ServiceLocator<GameContext>.Instance.SoundManager.StartSound( "SFX_CountDown", 1f );
				countDownValue = UnityEngine.Mathf.CeilToInt(countdownDuration - countdownElapsed);
			}
		}
		else if( !hasStarted )
		{
			// Runs once, in the first frame past countdownDuration: shows 0 in the first color,
			// then fires OnStart.
			hasStarted = true;
			countdownLabel.ShowCount( 0, colorLerp[ 0 ] );
			OnStart();
		}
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

	#region CountDownState methods
	
	/// <summary>
	/// Idle method fired just after countdown has ended up.
	/// </summary>
	protected virtual void OnStart()
	{
	}
	#endregion CountDownState methods
}
