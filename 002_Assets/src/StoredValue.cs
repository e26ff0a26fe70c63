/*
 * Holds a string key and a string value with settable properties. Load and Save add no logic of
 * their own and simply pass the TinyXmlReader or TinyXmlWriter to Serialize.
 */
using System;

namespace Core
{
	internal partial class StoredValue : AchievementManagerBase
	{
		// Fields
		private string key;
		private string value;

		// Methods
		internal StoredValue()
		{
		}

		internal StoredValue(string pKey, string pValue, DateTime pTimestamp)
		{
			this.key = pKey;
			this.value = pValue;
		}

		// Properties
		internal string Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}

		internal string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		public void Load(TinyXmlReader reader)
		{
			this.Serialize(reader);
		}

		public void Save(TinyXmlWriter writer)
		{
			this.Serialize(writer);
		}
	}
}
