/*
 * Store carousel. SetPackages keeps only packages flagged IsPurchasableVisible and redraws from
 * the first one. Each button shows the package name, product ID and gem and coin costs. ShowStatus
 * replaces the status text and replays a scale tween, and ShowCurrency writes the gem or coin
 * total.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

class StorePanel : CarouselBase {
	
	#region UI members
	public UILabel gemsAmountLabel;
	public UILabel coinsAmountLabel;
	public UILabel statusLabel;
	public UITweener tweenScale;
	#endregion

	List<Package> m_StoreItems = new List<Package>();

	protected override void Awake () {
		base.Awake ();
	}

	internal void ShowStatus(string status)
	{
		statusLabel.text = status;
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}

	internal void ShowCurrency(Currencies.CurrencyKind type, string amount)
	{
		// Currency kinds other than Gems and Coins leave both labels untouched.
		switch(type)
		{
		case Currencies.CurrencyKind.Gems:
			gemsAmountLabel.text = "Gems : " + amount;
			break;
		case Currencies.CurrencyKind.Coins:
			coinsAmountLabel.text = "Coins : " + amount;
			break;
		}
	}
	
	internal void SetPackages(List<Package> items)
	{
		// The list is kept by reference, so the filtering below also removes entries from the
		// caller's list.
		m_StoreItems = items;
		InitializeElementList();
		UpdateMenu(0);
	}
	
	protected override void InitializeElementList () {
		// remove disabled packages
		for(int i =0;i < m_StoreItems.Count;++i)
		{
			if(!m_StoreItems[i].IsPurchasableVisible)
			{
				// Stepping i back rechecks the entry that moved into slot i. Removing index 1 from
				// [A, B, C] moves C to index 1, and it is tested next.
				m_StoreItems.RemoveAt(i);
				--i;
			}
				
		}
		
	}
	
	protected override int GetElementCount () {
		if(m_StoreItems != null)
			return m_StoreItems.Count;
		else
			return 0;
	}
	
	protected override void SetButton(int ButtonIndex,int CurrentElement) {
		StoreSelectionButton button = Buttons[ButtonIndex] as StoreSelectionButton;
		
		button.label.text = m_StoreItems[CurrentElement].StoreName;
		button.packageId = m_StoreItems[CurrentElement].StoreProductID;

		// Concatenating with string.Empty turns the numeric cost into text.
		button.gemsLabel.text = string.Empty + m_StoreItems[CurrentElement].GemCost;
		button.coinsLabel.text = string.Empty + m_StoreItems[CurrentElement].CoinsCost;
	}
}
