/*
 * Keeps a duration as separate hours, minutes and seconds. This lets it be saved and loaded as
 * three int elements through TinyXmlWriter and TinyXmlReader, and turned back into a TimeSpan.
 */
using System;

using UnityEngine;

[System.Serializable]
public class SerializableTimeSpan : Core.AchievementManagerBase {
	
	private int _hours;
	private int _minutes;
	private int _seconds;
	
	public SerializableTimeSpan() {}
	
	public SerializableTimeSpan(TimeSpan pTimeSpan) {
		// Whole days fold into hours and fractions of a second are dropped, so 1 day 2:30:45.9
		// becomes 26, 30, 45.
		_hours = (int)pTimeSpan.TotalHours;
		_minutes = pTimeSpan.Minutes;
		_seconds = pTimeSpan.Seconds;
	}
	
	////////////////////PROPERTIES
	
	public int Hours {
		get { return _hours; }
		set { _hours = value; }
	}
	
	public int Minutes {
		get { return _minutes; }
		set { _minutes = value; }
	}
	
	public int Seconds {
		get { return _seconds; }
		set { _seconds = value; }
	}
	
	///////////////////////////////SERIALIZE SAVE/LOAD
	
	public void Load(TinyXmlReader reader) {
		// Elements must come in the same order Save writes them. A missing one leaves its field at
		// 0 and the reader on the unmatched tag.
		reader.ReadInt("ItHr", out _hours);
		reader.ReadInt("ItMs", out _minutes);
		reader.ReadInt("ItSs", out _seconds);
	}

	public void Save(TinyXmlWriter writer) {
		writer.WriteValue("ItHr", _hours);
		writer.WriteValue("ItMs", _minutes);
		writer.WriteValue("ItSs", _seconds);
	}
	
	public static TimeSpan ToTimeSpan(SerializableTimeSpan pSTimeSpan)
	{
		return new TimeSpan(pSTimeSpan.Hours, pSTimeSpan.Minutes, pSTimeSpan.Seconds);
	}
	
	public void SetTime(TimeSpan pTimeSpan) {
		_hours = (int)pTimeSpan.TotalHours;
		_minutes = pTimeSpan.Minutes;
		_seconds = pTimeSpan.Seconds;
	}
}
