/*
 * Adds the time of the last completion to the saved achievement data: written under
 * "last_completion", and set back to DateTime.MinValue on reset or when a save lacks a readable
 * value.
 */
using System;

public class TimeFrequencyAchievementData : BasicAchievementData
{
    internal DateTime lastCompletion = DateTime.MinValue;

    internal override void Save(TinyXmlWriter writer)
    {
        base.Save(writer);
        writer.WriteValue("last_completion", lastCompletion);
    }

    internal override void Load(TinyXmlReader reader)
    {
        base.Load(reader);
        // Base fields are read first, in the same order Save writes them.
        var success = reader.ReadDateTime("last_completion", out lastCompletion);
        if (!success)
        {
            lastCompletion = DateTime.MinValue;
        }
    }

    internal override void Reset()
    {
        base.Reset();
        lastCompletion = DateTime.MinValue;
    }
}
