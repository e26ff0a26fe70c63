using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Core
{
	/// <summary>
	/// Holds the saved profiles and which one is current. Loads them at creation from the save file in
	/// Application.persistentDataPath (a missing or damaged file gives one fresh profile); Save writes them back,
	/// compressed, with TinyXmlWriter.
	/// </summary>
	internal class Holder<T> where T : SaveData, new()
	{
		#region Private members
		private List<T> m_profiles = new List<T>();
		#endregion

		internal int CurrentProfileIdx;

		internal Holder()
		{
			Load();
		}

		/// <summary>
		/// The save file: "<type name>s.sav" in the save folder.
		/// </summary>
		private string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + "s.sav"); }
		}

		/// <summary>
		/// The current profile.
		/// </summary>
		internal T GetValue()
		{
			return m_profiles[CurrentProfileIdx];
		}

		internal void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			TinyXmlWriter writer = new TinyXmlWriter(FilePath, false);
			writer.OpenTag("Profiles");
			writer.WriteValue("iCurP", CurrentProfileIdx);
			writer.WriteValue("iNbP", m_profiles.Count);
			foreach (T profile in m_profiles)
			{
				writer.OpenTag("Profile");
				profile.Save(writer);
				writer.CloseTag("Profile");
			}
			writer.CloseTag("Profiles");
			writer.Flush(true);
		}

		private void Load()
		{
			m_profiles.Clear();
			CurrentProfileIdx = 0;
			if (File.Exists(FilePath))
			{
				try
				{
					TinyXmlReader reader = new TinyXmlReader(FilePath, false);
					int count;
					if (!reader.ReadElement("Profiles") || !reader.ReadInt("iCurP", out CurrentProfileIdx) || !reader.ReadInt("iNbP", out count))
					{
						throw new InvalidDataException("no profile list");
					}
					for (int i = 0; i < count; i++)
					{
						if (!reader.ReadElement("Profile"))
						{
							throw new InvalidDataException("profile " + i + " missing");
						}
						T profile = new T();
						profile.Load(reader);
						reader.TryReadUntil("Profile");
						m_profiles.Add(profile);
					}
				}
				catch (Exception e)
				{
					Debug.Log("[Holder] damaged save " + FilePath + " (" + e.Message + "): starting a fresh profile");
					m_profiles.Clear();
				}
			}
			if (m_profiles.Count == 0)
			{
				m_profiles.Add(new T());
			}
			if (CurrentProfileIdx < 0 || CurrentProfileIdx >= m_profiles.Count)
			{
				CurrentProfileIdx = 0;
			}
		}
	}
}
