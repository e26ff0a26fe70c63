/*
 * Plays the avatar's sounds through the game context's sound manager, each public method starting
 * one sound whose name is set in the inspector. The private play step records the id of each sound
 * started, so DeactivateAll can stop the recent ones. That list is shared by play and
 * DeactivateAll and holds at most 16 ids.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

/// <summary>
/// The avatar's sounds, played by name through the sound manager.
/// </summary>
class AvatarSoundAnimator : MonoBehaviour
{
    /// <summary>
    /// Passed to the sound manager with every sound started, so it sets the volume of all the
    /// avatar's sounds alike.
    /// </summary>
    [Tooltip("Volume of the avatar's sounds")]
    public float Volume = 1.0f;

    [Tooltip("Sound of a hit that stuns the avatar")]
    public string StunSound = "SFX_Stun";
    [Tooltip("Sound of the avatar's death")]
    public string DeathSound = "SFX_Death";
    [Tooltip("Sound of a hit on a wooden obstacle")]
    public string HitWoodSound = "SFX_HitWood";
    [Tooltip("Sound of a hit on a rock")]
    public string HitRockSound = "SFX_HitRock";
    [Tooltip("Sound of a coin collected")]
    public string CoinSound = "SFX_Coin";
    [Tooltip("Sound of a money bag collected")]
    public string MoneyBagSound = "SFX_MoneyBag";
    [Tooltip("Sound of a water bottle collected")]
    public string WaterBottleSound = "SFX_WaterBottle";
    [Tooltip("Sound of the avatar running on the ground")]
    public string RunSound = "SFX_Run";
    [Tooltip("Sound of a flap")]
    public string FlapSound = "SFX_Flap";
    [Tooltip("Sound of the avatar gliding")]
    public string GlideSound = "SFX_Glide";
    [Tooltip("Sound played when cheating is detected")]
    public string CheatingSound = "SFX_Cheating";
    [Tooltip("Sound of a boost")]
    public string BoostSound = "SFX_Boost";

    /// <summary>
    /// Ids of the sounds started, oldest first; play trims it to 16 and DeactivateAll empties it.
    /// </summary>
    private List<int> m_liPlaying = new List<int>();

    internal void Stun()
    {
        play(StunSound);
    }

    /// <summary>
    /// Stops the avatar's sounds still playing.
    /// </summary>
    internal void DeactivateAll()
    {
        // Only ids still in the list are stopped: one trimmed by play earlier is left alone.
        foreach (int id in m_liPlaying)
        {
            ServiceLocator<GameContext>.Instance.SoundManager.StopSound(id, true);
        }
        m_liPlaying.Clear();
    }

    internal void Death()
    {
        play(DeathSound);
    }

    internal void HitWood()
    {
        play(HitWoodSound);
    }

    internal void HitRock()
    {
        play(HitRockSound);
    }

    internal void CollectCoin()
    {
        play(CoinSound);
    }

    internal void CollectMoneyBag()
    {
        play(MoneyBagSound);
    }

    internal void CollectWaterBottle()
    {
        play(WaterBottleSound);
    }

    internal void Run()
    {
        play(RunSound);
    }

    internal void Flap()
    {
        play(FlapSound);
    }

    internal void Glide()
    {
        play(GlideSound);
    }

    internal void Cheating()
    {
        play(CheatingSound);
    }

    internal void Boost()
    {
        play(BoostSound);
    }

    private void play(string a_sName)
    {
        int id = ServiceLocator<GameContext>.Instance.SoundManager.StartSound(a_sName, Volume);
        // A negative id is not recorded, so DeactivateAll never passes it to StopSound.
        if (id >= 0)
        {
            m_liPlaying.Add(id);
        }
        // keep only the last plays: the older ones are over
        if (m_liPlaying.Count > 16)
        {
            // play adds at most one id per call, so one removal is enough: with 16 ids kept, a
            // 17th drops the oldest and the count is back to 16.
            m_liPlaying.RemoveAt(0);
        }
    }
}
