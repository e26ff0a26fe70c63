/*
 * Keeps the registered achievements in memory and stores each one's progress as an XML file under
 * the persistent data path. Achievements register through StartAchievement, which links each one
 * to cached or loaded data and to its group. After that, UnlockAchievement and ClaimAchievement
 * look achievements up by key, change their data and save it at once. A completion can cascade
 * into the group achievements of the same group. SessionAchievementStore caps completions per
 * session on the unlock path, and the remaining classes define rewards, accumulation achievements
 * and the saved counters.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
namespace Core {
	class AchievementStore
	{
		internal AchievementStore(int a = 0)
		{
			_achievements = new Dictionary<EAchievementKey, BasicAchievement>();
			_achievementsData = new Dictionary<EAchievementKey, BasicAchievementData>();
			_achievementsByGroup = new Dictionary<AchievementGroup, List<EAchievementKey>>(); 
		}
		
		/// <summary>
		/// Holds one live instance per key; a later registration with the same key replaces the
		/// earlier instance here.
		/// </summary>
		Dictionary<EAchievementKey, BasicAchievement> _achievements;
		/// <summary>
		/// Holds the keys of each group. Every key listed here is also in _achievements, because
		/// StartAchievement fills both and nothing removes entries, so the indexer in
		/// UnlockAchievement finds it.
		/// </summary>
		Dictionary<AchievementGroup, List<EAchievementKey>> _achievementsByGroup;
		/// <summary>
		/// Keeps each key's data object after its first load, so a re-registered achievement shares
		/// it instead of reading the file again.
		/// </summary>
		Dictionary<EAchievementKey, BasicAchievementData> _achievementsData;
		Dictionary<EAchievementKey, int> _counters = null;

		internal virtual bool HasCounters
		{
			get{
				return _counters != null;
			}
		}

		/// <summary>
		/// Folder of the saved achievements (one file per achievement) in Application.persistentDataPath.
		/// </summary>
		const string SaveFolderName = "Achievements";

		/// <summary>
		/// Registers an achievement (called by its Start) and gives it its saved progress.
		/// A later instance of the same achievement takes over the progress of the earlier one.
		/// </summary>
		internal virtual void StartAchievement(BasicAchievement achievement)
		{
			BasicAchievement registered;
			// Registering the same instance twice changes nothing; a different instance with the
			// same key continues below.
			if (_achievements.TryGetValue(achievement.key, out registered) && registered == achievement)
			{
				return;
			}
			_achievements[achievement.key] = achievement;

			BasicAchievementData data;
			if (_achievementsData.TryGetValue(achievement.key, out data))
			{
				achievement.Data = data;
			}
			else
			{
				// On the first registration of a key, the file is read into the achievement's own
				// Data object, which then becomes the cached one.
				LoadAchievement(achievement);
				_achievementsData[achievement.key] = achievement.Data;
			}

			List<EAchievementKey> groupKeys;
			if (!_achievementsByGroup.TryGetValue(achievement.group, out groupKeys))
			{
				groupKeys = new List<EAchievementKey>();
				_achievementsByGroup[achievement.group] = groupKeys;
			}
			if (!groupKeys.Contains(achievement.key))
			{
				groupKeys.Add(achievement.key);
			}
		}

		internal Dictionary<EAchievementKey, BasicAchievement> GetAchievements()
		{
			// Returns the live dictionary, so changes made by the caller act on the store itself.
			return _achievements;
		}

		internal BasicAchievement GetAchievementEntry(EAchievementKey key)
		{
			BasicAchievement achievement;
			_achievements.TryGetValue(key, out achievement);
			return achievement;
		}

		/// <summary>
		/// Advances an achievement by its own rules: a target, stage or accumulation achievement by the amount,
		/// the others by one event. A completed achievement lets the group achievements of its group check their conditions.
		/// </summary>
		/// <returns>True if the achievement has been completed by this progress.</returns>
		internal virtual bool UnlockAchievement(EAchievementKey key, float amount = 1f)
		{
			BasicAchievement achievement = GetAchievementEntry(key);
			if (achievement == null || !achievement.CanComplete())
			{
				return false;
			}

			// Only TargetAchievement and its subclasses, such as AccumulationAchievement, receive
			// the amount; other types advance by one.
			bool completed = (achievement is TargetAchievement) ? achievement.TryComplete(amount) : achievement.TryComplete();
			// Saves even without a completion, because partial progress such as an accumulated
			// total may have changed.
			SaveAchievement(achievement);

			if (completed)
			{
				List<EAchievementKey> groupKeys;
				if (_achievementsByGroup.TryGetValue(achievement.group, out groupKeys))
				{
					// Each group achievement in the group re-checks its conditions, skipping the
					// one just completed; one is saved only when its TryComplete succeeds. These
					// cascaded completions do not affect the return value.
					foreach (EAchievementKey groupKey in groupKeys)
					{
						GroupAchievement groupAchievement = _achievements[groupKey] as GroupAchievement;
						if (groupAchievement != null && groupAchievement != achievement && groupAchievement.CanComplete() && groupAchievement.TryComplete())
						{
							SaveAchievement(groupAchievement);
						}
					}
				}
			}
			return completed;
		}

		/// <summary>
		/// Pays the reward of one completion of the achievement that has not been claimed yet.
		/// </summary>
		/// <returns>True if a completion has been claimed.</returns>
		internal virtual bool ClaimAchievement(EAchievementKey key)
		{
			BasicAchievement achievement = GetAchievementEntry(key);
			if (achievement == null || !achievement.IsClaimable())
			{
				return false;
			}
			// Each call claims one completion, so several pending completions need several calls.
			achievement.Claim();
			SaveAchievement(achievement);
			return true;
		}

		/// <summary>
		/// Number of achievements completed and not claimed yet (the menu's achievement badge).
		/// </summary>
		internal int GetClaimableCount()
		{
			int count = 0;
			foreach (BasicAchievement achievement in _achievements.Values)
			{
				// Counts achievements, not completions: an achievement with several pending
				// completions adds one.
				if (achievement.IsClaimable())
				{
					count++;
				}
			}
			return count;
		}

		string GetSavePath(EAchievementKey key)
		{
			// Builds persistentDataPath/Achievements/<KeyName>.xml from the enum member name, so
			// renaming a member leaves its old save unread.
			return System.IO.Path.Combine(System.IO.Path.Combine(Application.persistentDataPath, SaveFolderName), key.ToString() + ".xml");
		}

		void LoadAchievement(BasicAchievement achievement)
		{
			string path = GetSavePath(achievement.key);
			// Without a file, or without an achievement element, the Data keeps the values it
			// already had.
			if (System.IO.File.Exists(path))
			{
				TinyXmlReader reader = new TinyXmlReader(System.IO.File.ReadAllText(path), true);
				if (reader.ReadElement("achievement"))
				{
					achievement.Data.Load(reader);
				}
			}
		}

		void SaveAchievement(BasicAchievement achievement)
		{
			string path = GetSavePath(achievement.key);
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
			TinyXmlWriter writer = new TinyXmlWriter(path, true);
			writer.OpenTag("achievement");
			achievement.Data.Save(writer);
			writer.CloseTag("achievement");
			writer.Flush(false);
			// Replaces the whole file with the writer's buffered XML, so it holds only the latest
			// state.
			System.IO.File.WriteAllText(path, writer.Buffer);
		}
	}
}

namespace Core{
	class SessionAchievementStore : AchievementStore
	{
		internal SessionAchievementStore()
				: base(0)
		{
			sessionConstraints = new Dictionary<EAchievementKey, AchievementSessionConstraint>();
		}

		protected Dictionary<EAchievementKey, AchievementSessionConstraint> sessionConstraints;

		/// <summary>
		/// Completions of each constrained achievement in this session.
		/// </summary>
		Dictionary<EAchievementKey, int> sessionUnlocks = new Dictionary<EAchievementKey, int>();

		internal override void StartAchievement(BasicAchievement achievement)
		{
			base.StartAchievement(achievement);
			// The constraint is an optional component on the achievement's GameObject.
			AchievementSessionConstraint constraint = achievement.GetComponent<AchievementSessionConstraint>();
			if (constraint != null)
			{
				sessionConstraints[achievement.key] = constraint;
			}
		}

		/// <summary>
		/// Advances the achievement unless it has already been completed as many times in this session as its
		/// AchievementSessionConstraint allows.
		/// </summary>
		internal override bool UnlockAchievement(EAchievementKey key, float amount = 1f)
		{
			AchievementSessionConstraint constraint;
			if (!sessionConstraints.TryGetValue(key, out constraint))
			{
				return base.UnlockAchievement(key, amount);
			}

			int unlocks;
			// A key not completed in this session reads as zero; the counts live only in memory,
			// so a new store starts every key at zero.
			sessionUnlocks.TryGetValue(key, out unlocks);
			// Example: with maxUnlockPerSession 1, the first completion raises the count to 1, and
			// every later call returns false without passing the amount on, so accumulation stops
			// as well.
			if (unlocks >= constraint.maxUnlockPerSession)
			{
				return false;
			}
			bool completed = base.UnlockAchievement(key, amount);
			if (completed)
			{
				sessionUnlocks[key] = unlocks + 1;
			}
			return completed;
		}
	}
}

class AchievementSessionConstraint : MonoBehaviour {

    /// <summary>
    /// A value of 0 or less blocks every progress call for the key, since the session count starts
    /// at 0.
    /// </summary>
    public 
		int maxUnlockPerSession = 1;	
}

abstract class AAchievementReward : MonoBehaviour
{
	internal abstract void Apply(int rankIndex);
}

abstract class ABKReward : MonoBehaviour {
    internal abstract void Apply(BasicAchievement achievement);

    internal abstract string ToString();
}


/// <summary>
/// Unity AchievementCurrencyReward
/// </summary>
class AchievementCurrencyReward : AAchievementReward
{
	public int gemsReward;

	public int coinsReward = 15;
	
	internal override void Apply(int rankIndex)
	{
	}
}

/// <summary>
/// Unity BKCoinsReward
/// </summary>
class BKCoinsReward : ABKReward
{
    public int coinsToCredit = 10;
    internal override void Apply(BasicAchievement achievement)
    {
        // Credits coins through the GameContext from ServiceLocator, keyed by the name of the
        // Coins currency kind; the achievement argument is not used.
        ServiceLocator<GameContext>.Instance.StoreDatasManager.AddCurrency(Currencies.CurrencyKind.Coins.ToString(), coinsToCredit);
    }
    internal override string ToString()
    {

		// N0 groups thousands by the current culture, for example 1500 becomes "1,500" under
		// en-US.
		return string.Format("{0:N0}", coinsToCredit);
    }
}

/// <summary>
/// Unity BKGemsReward
/// </summary>
class BKGemsReward : ABKReward {
   
    public int gemsToCredit = 10;
    internal override void Apply(BasicAchievement achievement)
    {
    }
    internal override string ToString()
    {
		return string.Format("{0:N0} gems",
							 gemsToCredit);
    }
}


/// <summary>
/// Unity BKMultiReward
/// </summary>
class BKMultiReward : ABKReward
{
	public ABKReward[] rewards;

	internal override void Apply(BasicAchievement achievement)
	{
		for(int i = 0; i < rewards.Length; i++ )
		{
			 rewards[i].Apply( achievement );
		}
	}
	
	internal override string ToString ()
	{
		// Builds a header line followed by each child's text on its own line; for example, coins
		// 10 and gems 5 give "[BKMultiReward]\n10\n5 gems\n".
		string stringReward = string.Format("[BKMultiReward]") + '\n';
		for(int i = 0; i < rewards.Length; i++ )
		{
			stringReward += rewards[i].ToString();
			stringReward += '\n';
		}
		return stringReward;
	}


}
class DefaultAchievementSocialBehaviour : MonoBehaviour
{
	internal virtual void OnAchieved (BasicAchievement achievement)
	{
	}
	
	internal virtual void OnClaimed (BasicAchievement achievement)
	{
	}
}

/// <summary>
/// Unity AccumulationAchievementData
/// </summary>
public class AccumulationAchievementData : BasicAchievementData
{
	internal float totalAccumulation;
	internal override void Save (TinyXmlWriter writer)
	{
		base.Save (writer);
		writer.WriteValue ("total_accumulation", totalAccumulation);
	}
	
	internal override void Load (TinyXmlReader reader)
	{
		base.Load (reader);
		reader.ReadFloat ("total_accumulation", out totalAccumulation);
	}
	
	internal override void Reset ()
	{
		base.Reset ();
		totalAccumulation = 0;
	}
}

/// <summary>
/// Unity AccumulationAchievement
/// </summary>
class AccumulationAchievement : TargetAchievement
{	
	protected override void Awake ()
	{
		// Swaps in the accumulation data in Awake, before Start registers the achievement, so the
		// store loads and caches the running total too.
		achievementData = new AccumulationAchievementData ();
	}

	internal override bool TryComplete (float target)
	{
		var computationData = this.GetData<AccumulationAchievementData> ();
		computationData.totalAccumulation += target;

		if (computationData.totalAccumulation >= GetTargetScore ()) 
		{
			Complete ();
			if (isRepeatable) {
				// Keeps only the remainder: with a target of 100, a total of 90 plus 250 makes
				// 340, gives one completion and leaves 40. A non-repeatable achievement keeps the
				// full total.
				computationData.totalAccumulation %= GetTargetScore ();
			}
			return true;
		}
		return false;
	}
}

/// <summary>
/// Unity AccumulationStageAchievement
/// </summary>
class AccumulationStageAchievement : StageAchievement
{	
	public bool isResetOnComplete;
	protected override void Awake ()
	{
		achievementData = new AccumulationAchievementData ();
	}

	internal override bool TryComplete (float target)
	{
		var computationData = this.GetData<AccumulationAchievementData> ();
		// Never lowers the total here; only Claim with isResetOnComplete subtracts from it.
		computationData.totalAccumulation += target;

		if (computationData.totalAccumulation >= GetNextTargetScore ()) 
		{
			return Complete ();
		}
		return false;
	}
	
	protected override bool Complete()
	{
		// The first completion always counts. Later ones count only when the achievement is
		// repeatable and IsClaimable is false, so nothing is added while a claim is pending.
		if (Data.completionCount == 0)
		{
			Data.completionCount ++;
		}
		else if (isRepeatable && !IsClaimable ())
		{
			Data.completionCount ++;
		}
		else
		{
			// A refused completion skips the social hook and leaves the total in place for a later
			// check.
			return false;
		}

		if (socialBehaviour != null)
		{
			socialBehaviour.OnAchieved (this);
		}
		return true;
	}
	
	internal override void Claim ()
	{
		var computationData = this.GetData<AccumulationAchievementData> ();
		if (IsClaimable ())
		{
			if (isResetOnComplete)
				computationData.totalAccumulation -= GetTargetScore ();
		}
		base.Claim();
		// After the claim, a total that still reaches the next target completes again at once, so
		// progress made while the claim was pending carries over.
		if (computationData.totalAccumulation >= GetNextTargetScore ())
		{
			Complete ();
		}
	}
}


#region BasicAchievement классы
public class BasicAchievementData {

	internal int completionCount;

	internal int claimedCount;

	internal virtual void Save (TinyXmlWriter writer){
		writer.WriteValue ("completion_count", completionCount);
		writer.WriteValue ("claimed_count", claimedCount);
	}

	/// <summary>
	/// Reads the same element names that Save writes, so both methods must change together.
	/// </summary>
	internal virtual void Load (TinyXmlReader reader){
		reader.ReadInt ("completion_count", out completionCount);
		reader.ReadInt ("claimed_count", out claimedCount);
	}
	internal virtual void Reset(){
		claimedCount = 0;
		completionCount = 0;
	}
}
#endregion
