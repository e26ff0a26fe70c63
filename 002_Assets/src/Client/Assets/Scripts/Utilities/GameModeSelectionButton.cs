/*
 * Adds the label's text, when a label is set, to the broadcast event parameter.
 */
using UnityEngine;

class GameModeSelectionButton : CarouselButton 
{
	protected override void BroadcastEvent(BKEventParameter args) 
	{
		if (label) 
		{
			args.stringParameter = label.text;
		}
		
		base.BroadcastEvent(args);
	}
}
