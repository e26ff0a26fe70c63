using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;
using Core;

public class TombsGenerator : MonoBehaviour
{
    public bool Continue = false;

    /// <summary>
	/// 	Reference to Tomb material.
	/// </summary>
	/// <description>
	/// 	Reference to Tomb material.
	/// </description>
	public Material TombMaterial;
	
	private int generationToken = 0;
	// the previous best runs of the mode, best first: a tomb stands at each one's distance
	private List<LeaderboardRowData> runs = new List<LeaderboardRowData>();
	
	public float NextTombScorePosition
        {
            get
            {
                return generationToken < runs.Count ? runs[runs.Count - 1 - generationToken].distance : -1;
            }
        }
    

    /// <summary>
    /// 	Resets to zero.
    /// </summary>
    public void ResetZero()
    {
        if (Continue == false)
        {
            generationToken = 0;
            runs = ServiceLocator<GameContext>.Instance.LeaderBoardStorage.GetRows(ServiceLocator<GameContext>.Instance.GameModes.GetCurrent<GameMode>().GameModeId);
        }
        else
        {
            Continue = false;
        }
    }
	
	/// <summary>
	/// 		Generates a tomb.
	/// </summary>
	/// <description>
	/// 		The nearest previous run not placed yet: its distance, its player's name, on the ground.
	/// </description>
	public void GenerateValuesNextTomb(out Material a_rPictureMaterial, out string a_sID,
						   out float a_fYTombPosition, out float a_fXTombPosition,
						   out string a_sName)
    {
        LeaderboardRowData run = runs[runs.Count - 1 - generationToken];
        generationToken++;
        a_fYTombPosition = MonoBehaviourSingleton<ScreenForegroundBounds>.Instance.BottomBound;
        a_fXTombPosition = run.distance;

		a_rPictureMaterial = TombMaterial;
		a_sID = run.rank.ToString();
		a_sName = run.name;
    }
}
