/*
 * Holds a set of achievement counters and persists them through TinyXmlReader/TinyXmlWriter under
 * short string keys. Save and Load use the same keys in the same order. The array and the list are
 * stored as a count under a base key, followed by one entry per element under that key with the
 * index appended. A separate queue holds achievements waiting to be shown: OnAchievementReceived
 * adds to it, PendingAchievementsToDisplay reports whether it has entries, and
 * GetNextUnlockedAchievement takes them out oldest first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Core;

public class MellatroAchievementManager:AchievementManagerBase
{
	#region Enums
	#endregion
	#region Data Declaration
	/// <summary>
	/// Length of the default world-traveler flag array. Load replaces the array only when the saved
	/// count is nonzero.
	/// </summary>
	const int NUM_WORLD_TRAVELER = 1;
	
	int bronzeStarData;
	int silverStarData;
	int goldStarData;
	
	/// <summary>
	/// A new instance starts with one false flag, so Save writes a count of 1 and the key "bWTD0".
	/// </summary>
	bool[] worldTravelerData = new bool[NUM_WORLD_TRAVELER]{false};
	List<int> mellatroTechnique = new List<int>();
	float hfiCaloriesData;
	int totalDancerData;
	int bronzeClassData;
	int silverClassData;
	int goldClassData;
	int nbWeekDaysData;
	int nbMonthHoursData;
	
	/// <summary>
	/// First-in, first-out queue of achievements waiting to be displayed.
	/// </summary>
	private List<Achievement> achievementsToDisplay = new List<Achievement>();
	#endregion
	#region Accessors
	public int BronzeStarData { get {return bronzeStarData; } set { bronzeStarData=value; } }
	public int SilverStarData { get {return silverStarData; } set { silverStarData=value; } }
	public int GoldStarData { get {return goldStarData; } set { goldStarData=value; } }
	
	public bool[] WorldTravelerData { get {return worldTravelerData; } set { worldTravelerData=value; } }
	public List<int> MellatroTechnique { get {return mellatroTechnique; } set { mellatroTechnique=value; } }
	public float HFICaloriesData { get {return hfiCaloriesData; } set { hfiCaloriesData=value; } }
	public int TotalDancerData { get {return totalDancerData; } set { totalDancerData=value; } }
	public int BronzeClassData { get {return bronzeClassData; } set { bronzeClassData=value; } }
	public int SilverClassData { get {return silverClassData; } set { silverClassData=value; } }
	public int GoldClassData { get {return goldClassData; } set { goldClassData=value; } }
	public int NbWeekDaysData { get {return nbWeekDaysData; } set { nbWeekDaysData=value; } }
	public int NbMonthHoursData { get {return nbMonthHoursData; } set { nbMonthHoursData=value; } }
	#endregion
	#region Save/Load Methods
	public void Load(TinyXmlReader reader)
	{
		bool success;
		success = reader.ReadInt("iBSD", out bronzeStarData);
		success = reader.ReadInt("iSSD", out silverStarData);
		success = reader.ReadInt("iGSD", out goldStarData);
		
		int size = 0;
		// The count shares the base key "bWTD" with the per-element keys "bWTD0", "bWTD1" and so
		// on. For example, a count of 3 reads three flags into a new 3-element array.
		success = reader.ReadInt("bWTD", out size);
		// A count of 0 leaves the current array untouched, so a saved null array reloads as
		// whatever array is already in memory.
		if(size!=0)
		{
			worldTravelerData = new bool[size];
			for (int i = 0; i < size; i++)	success = reader.ReadBool("bWTD"+i, out worldTravelerData[i]);
		}
		
		size = 0;
		reader.ReadInt("LiZT", out size);
		// The list is cleared before reading so that repeated loads do not append duplicate ids. A
		// count of 0 leaves it empty.
		mellatroTechnique.Clear();
		if(size!=0)
		{
			for (int i = 0; i < size; i++)
			{
				int id =0;
				success = reader.ReadInt("LiZT"+i, out id);
				mellatroTechnique.Add(id);
			}
		}
		
		success = reader.ReadFloat("iHFICD", out hfiCaloriesData);
		success = reader.ReadInt("iTDD", out totalDancerData);
		success = reader.ReadInt("iBCD", out bronzeClassData);
		success = reader.ReadInt("iSCD", out silverClassData);
		success = reader.ReadInt("iGCD", out goldClassData);
		
		success = reader.ReadInt("iNWDD", out nbWeekDaysData);
		success = reader.ReadInt("iNMHD", out nbMonthHoursData);
	}
	public void Save(TinyXmlWriter writer)
	{
		writer.WriteValue("iBSD", bronzeStarData);
		writer.WriteValue("iSSD", silverStarData);
		writer.WriteValue("iGSD", goldStarData);
		
		// A null array is written as count 0, which Load treats as "keep the current array".
		if(worldTravelerData==null) writer.WriteValue("bWTD", 0);
		else
		{
			writer.WriteValue("bWTD", worldTravelerData.Length);
			for (int i = 0; i < worldTravelerData.Length; i++) writer.WriteValue ("bWTD"+i, worldTravelerData[i]);
		}
		
		// A null list is written as count 0, which Load reads back as an empty list.
		if(mellatroTechnique==null) writer.WriteValue("LiZT", 0);
		else
		{
			writer.WriteValue("LiZT", mellatroTechnique.Count);
			for (int i = 0; i < mellatroTechnique.Count; i++)writer.WriteValue("LiZT"+i, mellatroTechnique[i]);
		}
		
		writer.WriteValue("iHFICD", hfiCaloriesData);
		writer.WriteValue("iTDD", totalDancerData);
		writer.WriteValue("iBCD", bronzeClassData);
		writer.WriteValue("iSCD", silverClassData);
		writer.WriteValue("iGCD", goldClassData);
		
		writer.WriteValue("iNWDD", nbWeekDaysData);
		writer.WriteValue("iNMHD", nbMonthHoursData);
	}
	#endregion
	#region Core Methods
	public void CheckAchievements()
	{
	}
	
	public bool IsAchieved(Achievement achievement)
	{
		// Any progression of 1 or more counts as achieved.
		return GetProgression(achievement) >= 1;
	}

	public float GetProgression(Achievement achievement)
	{
		return 0.0f;
	}

	public bool ProgressiveAchievement(Achievement achievement, ref int CurrentlyAchieved, ref int Goal)
	{
		bool achieved = true;
		
		achieved = false;

		// Clamps the caller's counter to Goal through the ref parameter. For example, 7 with a
		// Goal of 5 becomes 5.
		CurrentlyAchieved = Math.Min(CurrentlyAchieved, Goal);
		
		return achieved;
	}

	private void OnAchievementReceived(Achievement a)
	{
		achievementsToDisplay.Add(a);
	}
	#endregion
	#region Utilies
	public Achievement GetNextUnlockedAchievement()
	{
		if (achievementsToDisplay.Count == 0)
		{
			return Achievement.None;
		}

		// Takes the oldest entry. Remove deletes the first equal element, which is this index-0
		// entry.
		var achievement = achievementsToDisplay[0];
		achievementsToDisplay.Remove(achievement);
		return achievement;
	}
	
	public bool PendingAchievementsToDisplay()
	{
		return achievementsToDisplay.Count > 0;
	}
	#endregion
}
