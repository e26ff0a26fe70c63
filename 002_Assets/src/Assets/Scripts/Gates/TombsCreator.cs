/*
 * Pools tomb objects under this transform. RecycleTomb deactivates a tomb, parks it at x =
 * GatesManager.GenerationRight and y = 0, and pushes it onto a list. AddTomb takes the last
 * recycled tomb, or instantiates one from TombPrefab, then places it, sets its id, name and
 * picture, and activates it.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class TombsCreator : MonoBehaviour
{
    public GameObject TombPrefab;

    /// <summary>
    /// Used as a stack: tombs are added at the end and taken from the end.
    /// </summary>
    private List<Tomb> liTombsToSpawn = new List<Tomb>();
	
	public void RecycleTomb(Tomb a_oTomb)
	{
		// Null input is ignored.
		if(a_oTomb != null)
		{
			a_oTomb.gameObject.SetActive(false);
			a_oTomb.transform.parent = transform;
			Vector3 lo_oPos = a_oTomb.transform.localPosition;
			lo_oPos.x = GatesManager.GenerationRight;
			lo_oPos.y = 0.0f;
			a_oTomb.transform.localPosition = lo_oPos;
			liTombsToSpawn.Add(a_oTomb);
		}
	}


    public Tomb AddTomb( float a_fXPosition, float a_fYPosition,
						Material a_rPictureMaterial, string a_sUserID,
						string a_sName )
    {
		Tomb lo_oTomb = getTomb();
		
		if( lo_oTomb != null )
		{
			// Kept inactive while it is reset and labelled, and activated only after ID, name and
			// material are set.
			lo_oTomb.gameObject.SetActive(false);
			lo_oTomb.transform.parent = transform;
			lo_oTomb.transform.localScale = Vector3.one;
			lo_oTomb.transform.rotation = transform.rotation;
			// World position first matches the creator's, so the local x and y below are relative
			// to it.
			lo_oTomb.transform.position = transform.position;
			
			Vector3 lo_oPos = lo_oTomb.transform.localPosition;
			lo_oPos.x = a_fXPosition;
			lo_oPos.y = a_fYPosition;
			lo_oTomb.transform.localPosition = lo_oPos;
			
			lo_oTomb.ID = a_sUserID;
			lo_oTomb.Name = a_sName;
			lo_oTomb.SetPictureMaterial(a_rPictureMaterial);
			
			lo_oTomb.gameObject.SetActive(true);
		}

        return lo_oTomb;
    }
	
	private Tomb getTomb() {
		Tomb lo_oTomb = null;
        
		if(liTombsToSpawn.Count > 0)
		{
			lo_oTomb = liTombsToSpawn[liTombsToSpawn.Count - 1];
            liTombsToSpawn.RemoveAt(liTombsToSpawn.Count - 1);
			lo_oTomb.gameObject.SetActive(true);
		}
		else
		{
			lo_oTomb = getNewTomb();
		}
		
		return lo_oTomb;
	}
	
	private Tomb getNewTomb() {
		GameObject lo_oTomb = null;
		
		lo_oTomb = Instantiate(TombPrefab);
		lo_oTomb.name = "Tomb";
		
		Tomb lo_oTombReturn = null;
		
		if(lo_oTomb != null) {
			lo_oTomb.transform.parent = transform;
			lo_oTomb.transform.localScale = Vector3.one;
			lo_oTomb.transform.rotation = transform.rotation;
			
			// GetComponent gives null when the prefab lacks Tomb, and AddTomb then returns null.
			lo_oTombReturn = lo_oTomb.GetComponent<Tomb>();
		}
		
		return lo_oTombReturn;
	}
}
