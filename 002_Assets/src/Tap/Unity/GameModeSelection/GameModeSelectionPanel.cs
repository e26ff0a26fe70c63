/*
 * Carousel of game modes that leaves out the mode current when the panel woke, so the player picks
 * among the others. Each time the panel is enabled, the list is rebuilt from the game context.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

class GameModeSelectionPanel : CarouselBase {

	#region private members
	private List<string> m_elements = new List<string>();
	private string m_firstValue = string.Empty;
	#endregion

	protected override void Awake () {
		base.Awake ();

		m_firstValue = ServiceLocator<GameContext>.Instance.GameModes.GetCurrent ();
	}
	
	/// <summary>
	/// Compares by string value, so every entry equal to m_firstValue is dropped.
	/// </summary>
	protected override void InitializeElementList () {
		m_elements.Clear();

		string[] tabValues=	ServiceLocator<GameContext>.Instance.GameModes.GetAll();
		for(int i=0;i<tabValues.Length;++i)
		{
			if(tabValues[i] != m_firstValue)
			{	
				m_elements.Add(tabValues[i]);
			}
		}
	}
	
	protected override int GetElementCount () {
		if(m_elements != null)
			return m_elements.Count;
		else
			return 0;
	}

	protected override void SetButton(int ButtonIndex,int CurrentElement) {
		if(Buttons[ButtonIndex].label != null)
		{
			Buttons[ButtonIndex].label.text = m_elements[CurrentElement];
		}
		if(Buttons[ButtonIndex].sprite != null)
		{
			// The sprite name is Menu_Button_ followed by the mode string, so each mode needs a
			// sprite named that way.
			Buttons[ButtonIndex].sprite.spriteName = "Menu_Button_" + m_elements[CurrentElement];
		}
	}
}
