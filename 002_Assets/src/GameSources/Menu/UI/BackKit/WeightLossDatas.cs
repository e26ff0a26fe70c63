/*
 * Plain data holder for a weight-loss bonus: boost values, loss rate, duration and an enabled
 * flag.
 */
using UnityEngine;

public class WeightLossDatas
{
    internal int BaseBoost;

    internal int BoostPerStep;

    internal float LossRate;

    internal int Duration;

    internal bool IsEnabled;
}
