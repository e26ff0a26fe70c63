using System;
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
	
	public float NextTombScorePosition
        {
            get
            {
                // Always -1 whatever the state.
                return -1;
            }
        }
    

    /// <summary>
    /// 	Resets to zero.
    /// </summary>
    public void ResetZero()
    {
        // Continue keeps the token through one reset only; it is cleared, so the next reset zeroes
        // the token.
        if (Continue == false)
        {
            generationToken = 0;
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
	/// 		Returns empty values: no tomb is generated.
	/// </description>
	public void GenerateValuesNextTomb(out Material a_rPictureMaterial, out string a_sID,
						   out float a_fYTombPosition, out float a_fXTombPosition,
						   out string a_sName)
    {
        // No tomb is ever produced: callers get zero positions, a null material and empty ID and
        // name.
        a_fYTombPosition = 0.0f;
        a_fXTombPosition = 0.0f;

		a_rPictureMaterial = null;
		a_sID = string.Empty;
		a_sName = string.Empty;
    }
}
