/*
 * Base for popups. On Awake each popup tags itself MenuPanel, registers with the popup manager,
 * and destroys the top object of its hierarchy when that is not itself. It then prepares
 * transition tweens according to transitionType.
 */
using UnityEngine;
using Core;

abstract class BKPopup : BKPanel {

	#region Fields
	static internal bool noNetworkPopupShown = false;
	#endregion
	
	#region Public methods
	abstract internal void ApplyData (PopupRequest e);
	#endregion

	#region Mono section
	
	/////////////////////
	// MonoBehaviour section
	/////////////////////
	protected override void Awake()
	{
		if (gameObject.tag!="MenuPanel")
		{
			gameObject.tag="MenuPanel";
		}
		// Get the root parent game object
		GameObject GORootParent=gameObject;
		// Climbs parents until none is left, so GORootParent ends at the scene root of this
		// hierarchy.
		while (GORootParent.transform.parent!=null){
			GORootParent=GORootParent.transform.parent.gameObject;
		}
		
		mOnTransitionInComplete=new EventDelegate (OnTransitionInComplete);
		mOnTransitionOutComplete=new EventDelegate (OnTransitionOutComplete);
		ServiceLocator<GameContext>.Instance.Popups.RequirePopup(this);
		
		if (GORootParent!=gameObject)
		{
			Destroy(GORootParent);
		}
		
		// SingleDefault discards all editor tweens and builds defaults. DualPreset adds only a
		// missing show or hide default, and only when no dual tweens are set.
		if(transitionType == TransitionType.SingleDefault)
		{
			showTweens.Clear();
			hideTweens.Clear();
			dualTweens.Clear();
			SetUpDefaultTransitionTweens();
		}
		else if(transitionType == TransitionType.DualPreset)
		{
			if(dualTweens.Count == 0){
				if(showTweens.Count == 0)
					SetUpDefaultTransitionInTween();
				if(hideTweens.Count == 0)
					SetUpDefaultTransitionOutTween();
			}
		}
	}
	
	#endregion
}
