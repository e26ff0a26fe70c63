/*
 * Saves and loads the profile's settings as tagged values through the tiny XML writer and reader.
 * Load has to read the same tags that Save writes.
 */
namespace Core
{
	/// <summary>
	/// The settings part of a saved profile: language, difficulty, camera preview, calibrated activity.
	/// </summary>
	class SaveData
	{
		internal string languageKey = string.Empty;
		internal EDifficulty difficulty = EDifficulty.Normal;
		internal bool mirrorPreview;
		internal float activityLevel;

		internal virtual void Save(TinyXmlWriter writer)
		{
			writer.WriteValue("sLangK", languageKey);
			writer.WriteValue("iDiff", (int)difficulty);
			writer.WriteValue("bMirP", mirrorPreview);
			writer.WriteValue("fActL", activityLevel);
		}

		internal virtual void Load(TinyXmlReader reader)
		{
			int readDifficulty;
			reader.ReadString("sLangK", out languageKey);
			// Difficulty changes only when the "iDiff" value is read, so a save without it keeps
			// the current value (Normal by default).
			if (reader.ReadInt("iDiff", out readDifficulty))
			{
				difficulty = (EDifficulty)readDifficulty;
			}
			reader.ReadBool("bMirP", out mirrorPreview);
			reader.ReadFloat("fActL", out activityLevel);
		}
	}
}
