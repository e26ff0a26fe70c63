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
			_achievementEvents = new Dictionary<AchievementGroup, List<EAchievementKey>>(); 
		}
		
		Dictionary<EAchievementKey, BasicAchievement> _achievements;
		Dictionary<AchievementGroup, List<EAchievementKey>> _achievementEvents;
		Dictionary<EAchievementKey, BasicAchievementData> _achievementsData;
		Dictionary<EAchievementKey, int> _daysForBlackFriday = null;

		internal virtual bool HasCounters
		{
			get{
				return _daysForBlackFriday != null;
			}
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
	}
}

class AchievementSessionConstraint : MonoBehaviour {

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
        ServiceLocator<GameContext>.dej.bme.dlt(Currencies.CurrencyKind.Coins.ToString(), coinsToCredit);
    }
    internal override string ToString()
    {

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
		bool descriptionRead = reader.ReadFloat ("total_accumulation", out totalAccumulation);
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
		achievementData = new AccumulationAchievementData ();
	}

	internal override bool TryComplete (float target)
	{
		var computationData = this.GetData<AccumulationAchievementData> ();
		computationData.totalAccumulation += target;

		if (computationData.totalAccumulation >= GetTargetScore ()) 
		{
			bool completeResult = Complete ();
			if (isRepeatable) {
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
		computationData.totalAccumulation += target;

		if (computationData.totalAccumulation >= GetNextTargetScore ()) 
		{
			return Complete ();
		}
		return false;
	}
	
	protected override bool Complete()
	{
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
		if (computationData.totalAccumulation >= GetNextTargetScore ())
		{
			bool completeResult = Complete ();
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

	internal virtual void Load (TinyXmlReader reader){
		reader.ReadInt ("completion_count", out completionCount);
		bool completeCountRead = reader.ReadInt ("claimed_count", out claimedCount);
	}
	internal virtual void Reset(){
		claimedCount = 0;
		completionCount = 0;
	}
}
#endregion
