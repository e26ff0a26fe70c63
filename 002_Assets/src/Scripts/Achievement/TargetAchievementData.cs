/// <summary>
/// Adds bestScore to the base achievement data. It is saved and loaded under "best_shot" after the
/// base fields and reset to 0 along with them.
/// </summary>
public class TargetAchievementData : BasicAchievementData
{
    internal float bestScore;

    internal override void Save(TinyXmlWriter writer)
    {
        base.Save(writer);
        writer.WriteValue("best_shot", bestScore);
    }

    internal override void Load(TinyXmlReader reader)
    {
        base.Load(reader);
        reader.ReadFloat("best_shot", out bestScore);
    }

    internal override void Reset()
    {
        base.Reset();
        bestScore = 0f;
    }
}
