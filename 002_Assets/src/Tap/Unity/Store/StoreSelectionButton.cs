using UnityEngine;

/// <summary>
/// A package of the store carousel: name, gem and coin prices; clicking it sends "Purchase" with the package id.
/// </summary>
class StoreSelectionButton : CarouselButton
{
	public UILabel gemsLabel;
	public UILabel coinsLabel;

	internal string packageId;

	protected override void Awake()
	{
		eventKey = "Purchase";
		base.Awake();
	}

	protected override void BroadcastEvent(BKEventParameter args)
	{
		args.stringParameter = packageId;
		base.BroadcastEvent(args);
	}
}
