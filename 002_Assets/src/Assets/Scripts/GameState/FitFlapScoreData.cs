/// <summary>
/// One run on a leaderboard: the distance flown, the coins collected, the character (LifeIndex) and the profile.
/// </summary>
class FitFlapScoreData
{
    public int Coins;
    public float mDistance;
    public int LifeIndex;
    public int profileIndex;

    internal void Save(TinyXmlWriter writer)
    {
        writer.WriteValue("distance", mDistance);
        writer.WriteValue("coins", Coins);
        writer.WriteValue("character", LifeIndex);
        writer.WriteValue("profile", profileIndex);
    }

    internal void Load(TinyXmlReader reader)
    {
        reader.ReadFloat("distance", out mDistance);
        reader.ReadInt("coins", out Coins);
        reader.ReadInt("character", out LifeIndex);
        reader.ReadInt("profile", out profileIndex);
    }
}
