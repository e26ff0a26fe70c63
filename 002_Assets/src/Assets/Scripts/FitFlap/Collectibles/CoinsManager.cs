using UnityEngine;
using System.Collections.Generic;
using Core;

/// <summary>
/// Puts coins through each new gate's gap and, when the generator has one due, a bonus after it; scrolls them with
/// the obstacles and recycles them once collected or out of the screen ("CoinOutOfBounds", sender = the
/// collectible). Each collectible is a trigger box that the avatar meets.
/// </summary>
class CoinsManager : MonoBehaviour
{
    public CoinsGenerator Generator;

    [Tooltip("Distance between two coins of a row, world units")]
    public float CoinSpacing = 0.8f;
    [Tooltip("Distance from a gate's right bound to the bonus put after it, world units")]
    public float BonusDistanceAfterGate = 2.0f;
    [Tooltip("Size of a coin's trigger box, world units")]
    public Vector3 CoinSize = new Vector3(0.5f, 0.5f, 1.0f);
    [Tooltip("Size of a bonus' trigger box, world units")]
    public Vector3 BonusSize = new Vector3(0.8f, 0.8f, 1.0f);

    private bool m_bContinue = false;
    private float m_fObstacleSpeed = 0.0f;
    private List<ACollectibles> m_liCollectibles = new List<ACollectibles>();
    private List<ACollectibles> m_liRecycled = new List<ACollectibles>();

    #region Properties

    /// <summary>
    /// Set when the player pays to continue: the next ResetZero keeps the collectibles.
    /// </summary>
    internal bool Continue
    {
        get { return m_bContinue; }
        set { m_bContinue = value; }
    }

    /// <summary>
    /// Scrolling speed of the collectibles, world units per second (negative: to the left).
    /// </summary>
    internal float ObstacleSpeed
    {
        get { return m_fObstacleSpeed; }
        set { m_fObstacleSpeed = value; }
    }

    /// <summary>
    /// The collectibles in play.
    /// </summary>
    internal List<ACollectibles> Collectibles
    {
        get { return m_liCollectibles; }
    }

    #endregion

    #region Run

    internal void ResetZero()
    {
        if (!m_bContinue)
        {
            recycleAll();
        }
        else
        {
            m_bContinue = false;
        }
    }

    /// <summary>
    /// Back to the defaults of a new run: no collectible, no speed.
    /// </summary>
    internal void ResetAll()
    {
        recycleAll();
        m_bContinue = false;
        m_fObstacleSpeed = 0.0f;
        Generator.CurrentScore = 0.0f;
        Generator.ResetZero();
    }

    /// <summary>
    /// A row of coins through the gate's gap, and the due bonus after the gate.
    /// </summary>
    /// <param name="a_fDistance">The gate's position (its left bound).</param>
    internal void TryToAddCoins(Gate a_rGate, float a_fDistance)
    {
        if (a_rGate == null)
        {
            return;
        }

        ScreenForegroundBounds bounds = MonoBehaviourSingleton<ScreenForegroundBounds>.Instance;
        Vector3 gatePosition = a_rGate.Transform.position;
        float y = bounds.RatioToY(a_rGate.GateCenter);

        for (int i = 0; i < Generator.CoinsPerGate; i++)
        {
            Coins coin = (Coins)spawn(CollectibleType.Coin);
            coin.value = Generator.CoinValue;
            coin.transform.position = new Vector3(gatePosition.x + a_rGate.Width / 2.0f + i * CoinSpacing, y, gatePosition.z);
        }

        CollectibleType bonusType;
        if (Generator.TakeBonus(out bonusType))
        {
            ACollectibles bonus = spawn(bonusType);
            switch (bonusType)
            {
            case CollectibleType.MoneyBag:
                ((AMoneyBag)bonus).value = Generator.MoneyBagValue;
                break;
            case CollectibleType.MoneyBagBig:
                ((AMoneyBag)bonus).value = Generator.MoneyBagBigValue;
                break;
            case CollectibleType.MoneyBagMonster:
                ((AMoneyBag)bonus).value = Generator.MoneyBagMonsterValue;
                break;
            case CollectibleType.Bottle:
                ((Bottle)bonus).life = Generator.BottleLife;
                break;
            case CollectibleType.Boost:
                ((ABoost)bonus).distance = Generator.BoostDistance;
                ((ABoost)bonus).speed = Generator.BoostSpeed;
                break;
            case CollectibleType.Boostx2:
                ((ABoost)bonus).distance = Generator.Boostx2Distance;
                ((ABoost)bonus).speed = Generator.BoostSpeed;
                break;
            case CollectibleType.Magnet:
                ((Magnet)bonus).duration = Generator.MagnetDuration;
                ((Magnet)bonus).range = Generator.MagnetRange;
                break;
            }
            bonus.transform.position = new Vector3(gatePosition.x + a_rGate.Width + BonusDistanceAfterGate, y, gatePosition.z);
        }
    }

    /// <summary>
    /// Removes the collectibles gone out of the screen on the left (the new ones come with the gates).
    /// </summary>
    internal void AddAndRemoveCoins()
    {
        float recycleLeft = GatesManager.RecycleLeft;
        foreach (ACollectibles collectible in m_liCollectibles.ToArray())
        {
            if (collectible.transform.position.x < recycleLeft)
            {
                RecycleCollectible(collectible);

                BKEventParameter parameter = new BKEventParameter();
                parameter.sender = collectible;
                ServiceLocator<GameContext>.Instance.EventManager.FireEvent("CoinOutOfBounds", parameter);
            }
        }
    }

    /// <summary>
    /// One frame of scrolling.
    /// </summary>
    internal void MoveCollectibles()
    {
        foreach (ACollectibles collectible in m_liCollectibles)
        {
            Vector3 position = collectible.transform.position;
            position.x += m_fObstacleSpeed * Time.deltaTime;
            collectible.transform.position = position;
        }
    }

    internal void RecycleCollectible(ACollectibles a_rCollectible)
    {
        if (a_rCollectible != null && m_liCollectibles.Remove(a_rCollectible))
        {
            a_rCollectible.gameObject.SetActive(false);
            m_liRecycled.Add(a_rCollectible);
        }
    }

    #endregion

    private void recycleAll()
    {
        foreach (ACollectibles collectible in m_liCollectibles.ToArray())
        {
            RecycleCollectible(collectible);
        }
    }

    // a collectible of the kind, reused if one was recycled, active and in play
    private ACollectibles spawn(CollectibleType a_eType)
    {
        ACollectibles collectible = null;
        foreach (ACollectibles recycled in m_liRecycled)
        {
            if (recycled.Type == a_eType)
            {
                collectible = recycled;
                break;
            }
        }

        if (collectible != null)
        {
            m_liRecycled.Remove(collectible);
        }
        else
        {
            GameObject collectibleObject = new GameObject(a_eType.ToString());
            collectibleObject.SetActive(false);
            collectibleObject.transform.parent = transform;
            collectibleObject.transform.localScale = Vector3.one;
            collectible = (ACollectibles)collectibleObject.AddComponent(collectibleClass(a_eType));
            BoxCollider box = collectibleObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = (a_eType == CollectibleType.Coin) ? CoinSize : BonusSize;
        }

        collectible.gameObject.SetActive(true);
        m_liCollectibles.Add(collectible);
        return collectible;
    }

    private static System.Type collectibleClass(CollectibleType a_eType)
    {
        switch (a_eType)
        {
        case CollectibleType.MoneyBag:
            return typeof(MoneyBag);
        case CollectibleType.MoneyBagBig:
            return typeof(MoneyBagBig);
        case CollectibleType.MoneyBagMonster:
            return typeof(MoneyBagMonster);
        case CollectibleType.Bottle:
            return typeof(Bottle);
        case CollectibleType.Boost:
            return typeof(Boost);
        case CollectibleType.Boostx2:
            return typeof(Boostx2);
        case CollectibleType.Magnet:
            return typeof(Magnet);
        default:
            return typeof(Coins);
        }
    }
}
