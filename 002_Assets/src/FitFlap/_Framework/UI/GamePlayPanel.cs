/*
 * In-flight HUD with a life widget and a timed cheating warning: ShowCheatingPanel opens the
 * warning or refreshes it, and UpdateCheatingPanel counts its time and closes it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Core;

class GamePlayPanel : BKPanel
{
	public LifeLabel lifeWidget;
	
	
	float time = 0;

	public GameObject cheatObject;
	public UILabel cheatingLabel;

    public List<string> CheatingLocalizationKeys;
    public float DisplayCheatingPanelLifeTime = 3f;

	internal void ShowCheatingPanel()
	{
		if(cheatObject)
		{
            if (CheatingLocalizationKeys.Count > 0)
            {
                if (!cheatObject.activeInHierarchy)
                {
                    // Random.Range with int bounds excludes the maximum, so every key can be
                    // picked. A warning already on screen keeps its text and only restarts its
                    // timer.
                    cheatingLabel.text = Localization.Get(CheatingLocalizationKeys[UnityEngine.Random.Range(0, CheatingLocalizationKeys.Count)]);
                    cheatObject.SetActive(true);
                    time = 0f;
                }
                else
                {
                    time = 0f;
                }
            }
		}
	}

	internal void HideCheatingPanel()
	{
		if(cheatObject)
		{
			if(cheatObject.activeInHierarchy)
			{
				cheatObject.SetActive(false);
			}
			time = 0;
		}
	}
	
	/// <summary>
	/// Brings the HUD of the flight in: shown, no cheating warning.
	/// </summary>
	internal void PlayMovingPanel()
	{
		ServiceLocator<GameContext>.Instance.panelManager.ShowPanel(name);
		HideCheatingPanel();
	}
	
	/// <summary>
	/// Each call adds Time.deltaTime; once the total passes DisplayCheatingPanelLifeTime seconds, 3
	/// by default, the warning hides.
	/// </summary>
	internal void UpdateCheatingPanel()
	{
		if(cheatObject)
		{
			if(cheatObject.activeInHierarchy)
			{
				time += Time.deltaTime;
				if(time > DisplayCheatingPanelLifeTime)
				{
					cheatObject.SetActive(false);
				}
			}
		}
	}
}
