/// <summary>
/// The game's achievements, one entry each in the achievement store. The names are also the "Action" / "Claim"
/// payloads of the achievements wall.
/// </summary>
enum EAchievementKey
{
    FlapScoreAchievement,
    TouchScoreAchievement,
    ShareFacebookPhoto,
    MoreGame,
    ReadTOS,
    SlimPig,
    Leeroy,
    CollectCoinAmount,
    CollectCoinsBags,
    WoodCollision,
    RockCollision,
    RisingSun,
}
