namespace Core
{
	/// <summary>
	/// Base of the data that save and load themselves through TinyXmlWriter / TinyXmlReader
	/// (SerializableTimeSpan, StoredValue, MellatroAchievementManager declare their own Load and Save).
	/// </summary>
	public class AchievementManagerBase
	{
		/// <summary>
		/// Holds no state. Derived types bring their own Load and Save.
		/// </summary>
		public AchievementManagerBase()
		{
		}
	}
}
