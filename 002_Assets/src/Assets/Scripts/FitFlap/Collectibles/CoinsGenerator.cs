using UnityEngine;

/// <summary>
/// Decides what the coins manager puts after a gate: a row of coins, and, once every BonusScoreInterval metres,
/// a bonus (money bag, water bottle, boost or magnet) drawn by the chances below, with its value.
/// </summary>
class CoinsGenerator : MonoBehaviour
{
    [Tooltip("Coins put at each gate")]
    public int CoinsPerGate = 3;
    [Tooltip("Value of a coin")]
    public int CoinValue = 1;
    [Tooltip("Distance between two bonuses, metres")]
    public float BonusScoreInterval = 150.0f;

    [Tooltip("Chance weight of a money bag")]
    public float MoneyBagChance = 30.0f;
    [Tooltip("Chance weight of a big money bag")]
    public float MoneyBagBigChance = 15.0f;
    [Tooltip("Chance weight of a monster money bag")]
    public float MoneyBagMonsterChance = 5.0f;
    [Tooltip("Chance weight of a water bottle")]
    public float BottleChance = 20.0f;
    [Tooltip("Chance weight of a boost")]
    public float BoostChance = 12.0f;
    [Tooltip("Chance weight of a double boost")]
    public float Boostx2Chance = 6.0f;
    [Tooltip("Chance weight of a magnet")]
    public float MagnetChance = 12.0f;

    [Tooltip("Coins in a money bag")]
    public int MoneyBagValue = 10;
    [Tooltip("Coins in a big money bag")]
    public int MoneyBagBigValue = 25;
    [Tooltip("Coins in a monster money bag")]
    public int MoneyBagMonsterValue = 50;
    [Tooltip("Lives a water bottle gives back")]
    public int BottleLife = 1;
    [Tooltip("Distance of a boost, metres")]
    public float BoostDistance = 100.0f;
    [Tooltip("Distance of a double boost, metres")]
    public float Boostx2Distance = 200.0f;
    [Tooltip("How many times faster a boost makes the run")]
    public float BoostSpeed = 2.0f;
    [Tooltip("Seconds a magnet lasts")]
    public float MagnetDuration = 6.0f;
    [Tooltip("Range of a magnet, world units")]
    public float MagnetRange = 4.0f;

    private float m_fCurrentScore = 0.0f;
    private float m_fNextBonusScore = 0.0f;
    private bool m_bBonusDue = false;

    /// <summary>
    /// The distance of the run.
    /// </summary>
    internal float CurrentScore
    {
        get { return m_fCurrentScore; }
        set { m_fCurrentScore = value; }
    }

    /// <summary>
    /// The next bonus is due one interval after the current distance.
    /// </summary>
    internal void ResetZero()
    {
        m_bBonusDue = false;
        m_fNextBonusScore = m_fCurrentScore + BonusScoreInterval;
    }

    /// <summary>
    /// A bonus becomes due when the distance passes the end of the current interval.
    /// </summary>
    internal void UpdateCoinScoreInterval(float a_fScore)
    {
        if (BonusScoreInterval <= 0.0f)
        {
            return;
        }
        if (a_fScore >= m_fNextBonusScore)
        {
            m_bBonusDue = true;
            while (m_fNextBonusScore <= a_fScore)
            {
                m_fNextBonusScore += BonusScoreInterval;
            }
        }
    }

    /// <summary>
    /// Takes the due bonus, if any, and draws its kind.
    /// </summary>
    internal bool TakeBonus(out CollectibleType a_eType)
    {
        a_eType = CollectibleType.Coin;
        if (!m_bBonusDue)
        {
            return false;
        }
        m_bBonusDue = false;

        float[] chances = { MoneyBagChance, MoneyBagBigChance, MoneyBagMonsterChance, BottleChance, BoostChance, Boostx2Chance, MagnetChance };
        CollectibleType[] types = { CollectibleType.MoneyBag, CollectibleType.MoneyBagBig, CollectibleType.MoneyBagMonster, CollectibleType.Bottle, CollectibleType.Boost, CollectibleType.Boostx2, CollectibleType.Magnet };
        float total = 0.0f;
        foreach (float chance in chances)
        {
            total += Mathf.Max(0.0f, chance);
        }
        if (total <= 0.0f)
        {
            return false;
        }

        float draw = UnityEngine.Random.Range(0.0f, total);
        for (int i = 0; i < chances.Length; i++)
        {
            draw -= Mathf.Max(0.0f, chances[i]);
            if (draw < 0.0f || i == chances.Length - 1)
            {
                a_eType = types[i];
                break;
            }
        }
        return true;
    }
}
