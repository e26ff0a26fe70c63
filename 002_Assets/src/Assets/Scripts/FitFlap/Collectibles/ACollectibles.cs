using UnityEngine;

/// <summary>
/// Kinds of things the avatar collects.
/// </summary>
enum CollectibleType
{
    Coin,
    MoneyBag,
    MoneyBagBig,
    MoneyBagMonster,
    Bottle,
    Boost,
    Boostx2,
    Magnet
}

/// <summary>
/// Something the avatar collects by touching it (its trigger box): coins, money bags, water bottles, boosts and
/// magnets. The coins manager puts them after the gates and scrolls them.
/// </summary>
abstract class ACollectibles : MonoBehaviour
{
    internal abstract CollectibleType Type { get; }
}

/// <summary>
/// A coin: adds its value to the run's coins.
/// </summary>
class Coins : ACollectibles
{
    [Tooltip("Coins it is worth")]
    public int value = 1;

    internal override CollectibleType Type
    {
        get { return CollectibleType.Coin; }
    }
}

/// <summary>
/// A bag of coins.
/// </summary>
abstract class AMoneyBag : ACollectibles
{
    [Tooltip("Coins it is worth")]
    public int value = 10;
}

class MoneyBag : AMoneyBag
{
    internal override CollectibleType Type
    {
        get { return CollectibleType.MoneyBag; }
    }
}

class MoneyBagBig : AMoneyBag
{
    internal override CollectibleType Type
    {
        get { return CollectibleType.MoneyBagBig; }
    }
}

class MoneyBagMonster : AMoneyBag
{
    internal override CollectibleType Type
    {
        get { return CollectibleType.MoneyBagMonster; }
    }
}

/// <summary>
/// A water bottle: gives lives back.
/// </summary>
class Bottle : ACollectibles
{
    [Tooltip("Lives it gives back")]
    public int life = 1;

    internal override CollectibleType Type
    {
        get { return CollectibleType.Bottle; }
    }
}

/// <summary>
/// A boost: the run goes faster for a distance.
/// </summary>
abstract class ABoost : ACollectibles
{
    [Tooltip("Distance the boost lasts, metres")]
    public float distance = 100.0f;

    [Tooltip("How many times faster the run goes")]
    public float speed = 2.0f;
}

class Boost : ABoost
{
    internal override CollectibleType Type
    {
        get { return CollectibleType.Boost; }
    }
}

class Boostx2 : ABoost
{
    internal override CollectibleType Type
    {
        get { return CollectibleType.Boostx2; }
    }
}

/// <summary>
/// A magnet: the coins near the avatar come to it for a while.
/// </summary>
class Magnet : ACollectibles
{
    [Tooltip("Seconds the magnet lasts")]
    public float duration = 6.0f;

    [Tooltip("Distance within which coins are attracted, world units")]
    public float range = 4.0f;

    internal override CollectibleType Type
    {
        get { return CollectibleType.Magnet; }
    }
}
