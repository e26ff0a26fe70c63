using UnityEngine;

class GameModeSelectionButton : CarouselButton 
{
	protected override void BroadcastEvent(BKEventParameter args) 
	{
		if (label) 
		{
			args.endPoint = label.text;
		}
		
		base.BroadcastEvent(args);
	}
}
