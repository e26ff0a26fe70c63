using System;
using System.Collections.Generic;

namespace Core
{
	/// <summary>
	/// The player's saved data: chosen character, owned packages, wallet, character weights, best weights, launch
	/// flags and settings.
	/// </summary>
	class PlayerProfile : SaveData
	{
		#region Private members
		private List<FitFlapBestWeight> m_bestWeights = new List<FitFlapBestWeight>();
		#endregion

		/// <summary>
		/// Index of this profile in the profile holder.
		/// </summary>
		internal int ProfileIndex;

		/// <summary>
		/// Key (CharacterData.SaveKey) of the chosen character.
		/// </summary>
		internal string AvatarName = "pig";

		internal DateTime lastShareBonusDate;

		internal bool MarketReviewed;

		/// <summary>
		/// True until the wall offer has been shown once.
		/// </summary>
		internal bool IsFirstLaunch = true;

		/// <summary>
		/// True until the welcome message and the first coins have been given.
		/// </summary>
		internal bool FirstLaunch = true;

		internal EMedal CurrentlyUnlockedMedal = EMedal.None;

		/// <summary>
		/// Strength asked of a flap, 0.5 to 1.
		/// </summary>
		internal float FlapStrength = 1f;

		/// <summary>
		/// Weight records of the characters, by character key: their weight ratio and when they last gained weight.
		/// </summary>
		internal Dictionary<string, CharacterRecord> MapGainWeightMessageData = new Dictionary<string, CharacterRecord>();

		/// <summary>
		/// Records of the owned packages, by package name.
		/// </summary>
		internal Dictionary<string, CharacterRecord> GamesPackages = new Dictionary<string, CharacterRecord>();

		/// <summary>
		/// Wallet balances, by currency key ("Coins", "Gems").
		/// </summary>
		internal Dictionary<string, int> Credits = new Dictionary<string, int>();

		/// <summary>
		/// Index of the chosen character among the registered characters (-1 if it is not registered).
		/// </summary>
		internal int CharacterIndex
		{
			get { return ServiceLocator<GameContext>.Instance.PlayerCharacter.GetPlayersIdentifiers().IndexOf(AvatarName); }
		}

		/// <summary>
		/// Best weight of each character, by character index; holds one entry per registered character.
		/// </summary>
		internal List<FitFlapBestWeight> allFitFlapBestWeights
		{
			get
			{
				int count = ServiceLocator<GameContext>.Instance.PlayerCharacter.GetPlayersIdentifiers().Count;
				while (m_bestWeights.Count < count)
				{
					m_bestWeights.Add(new FitFlapBestWeight());
				}
				return m_bestWeights;
			}
		}

		/// <summary>
		/// Marks the first launch as handled.
		/// </summary>
		internal void UpdateFirstLaunch()
		{
			FirstLaunch = false;
		}

		/// <summary>
		/// The sweat room comes with Motion+ ("noads").
		/// </summary>
		internal bool IsSweatUnlockedForPlayer()
		{
			return GamesPackages.ContainsKey("noads");
		}

		internal override void Save(TinyXmlWriter writer)
		{
			base.Save(writer);
			writer.WriteValue("iPrfI", ProfileIndex);
			writer.WriteValue("sAvN", AvatarName);
			writer.WriteValue("dLSBD", lastShareBonusDate);
			writer.WriteValue("bMkR", MarketReviewed);
			writer.WriteValue("bIsFL", IsFirstLaunch);
			writer.WriteValue("bFL", FirstLaunch);
			writer.WriteValue("iMdl", (int)CurrentlyUnlockedMedal);
			writer.WriteValue("fFlpS", FlapStrength);
			SaveRecords(writer, "iMGWC", MapGainWeightMessageData);
			SaveRecords(writer, "iGPC", GamesPackages);
			writer.WriteValue("iCrdC", Credits.Count);
			foreach (KeyValuePair<string, int> credit in Credits)
			{
				writer.WriteValue("sCrdK", credit.Key);
				writer.WriteValue("iCrdV", credit.Value);
			}
			writer.WriteValue("iBWC", m_bestWeights.Count);
			foreach (FitFlapBestWeight bestWeight in m_bestWeights)
			{
				writer.WriteValue("fBW", bestWeight.bestWeight);
				writer.WriteValue("dBWT", bestWeight.achievedLocalTime);
			}
		}

		internal override void Load(TinyXmlReader reader)
		{
			int count;
			int medal;
			base.Load(reader);
			reader.ReadInt("iPrfI", out ProfileIndex);
			reader.ReadString("sAvN", out AvatarName);
			reader.ReadDateTime("dLSBD", out lastShareBonusDate);
			reader.ReadBool("bMkR", out MarketReviewed);
			reader.ReadBool("bIsFL", out IsFirstLaunch);
			reader.ReadBool("bFL", out FirstLaunch);
			reader.ReadInt("iMdl", out medal);
			CurrentlyUnlockedMedal = (EMedal)medal;
			reader.ReadFloat("fFlpS", out FlapStrength);
			LoadRecords(reader, "iMGWC", MapGainWeightMessageData);
			LoadRecords(reader, "iGPC", GamesPackages);
			Credits.Clear();
			reader.ReadInt("iCrdC", out count);
			for (int i = 0; i < count; i++)
			{
				string key;
				int amount;
				reader.ReadString("sCrdK", out key);
				reader.ReadInt("iCrdV", out amount);
				Credits[key] = amount;
			}
			m_bestWeights.Clear();
			reader.ReadInt("iBWC", out count);
			for (int i = 0; i < count; i++)
			{
				FitFlapBestWeight bestWeight = new FitFlapBestWeight();
				reader.ReadFloat("fBW", out bestWeight.bestWeight);
				reader.ReadDateTime("dBWT", out bestWeight.achievedLocalTime);
				m_bestWeights.Add(bestWeight);
			}
		}

		private static void SaveRecords(TinyXmlWriter writer, string countTag, Dictionary<string, CharacterRecord> records)
		{
			writer.WriteValue(countTag, records.Count);
			foreach (CharacterRecord record in records.Values)
			{
				record.Save(writer);
			}
		}

		private static void LoadRecords(TinyXmlReader reader, string countTag, Dictionary<string, CharacterRecord> records)
		{
			int count;
			records.Clear();
			reader.ReadInt(countTag, out count);
			for (int i = 0; i < count; i++)
			{
				CharacterRecord record = new CharacterRecord(string.Empty);
				record.Load(reader);
				records[record.SaveKey] = record;
			}
		}
	}

	/// <summary>
	/// Best weight ratio reached by a character, and when.
	/// </summary>
	class FitFlapBestWeight
	{
		internal float bestWeight;
		internal DateTime achievedLocalTime;
	}
}
