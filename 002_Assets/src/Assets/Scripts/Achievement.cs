/// <summary>
/// Numbers the achievements 0 to 16, so Count equals 17, with None at -1 outside that range.
/// </summary>
public enum Achievement
{
    None = -1,

    BronzeStar = 0,
    SilverStar,
    GoldStar,

    WorldTraveler,
    TotalDancer,

    BronzeClass,
    SilverClass,
    GoldClass,

    MellatroFan,
    MellatroLover,
    MellatroAfficionado,
    MellatroExpert,
    MellatroPro,
    MellatroMaster,

    MellatroHeat,
    MellatroFire,
    MellatroInferno,

    Count
};
