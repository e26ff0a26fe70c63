class TimeFrequencyAchievement : BasicAchievement
{
}
