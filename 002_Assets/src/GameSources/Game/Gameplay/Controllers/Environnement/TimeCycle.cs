using UnityEngine;
using System.Collections.Generic;
using Core;

/// <summary>
/// TimeCycle.
/// </summary>
[ExecuteInEditMode]
class TimeCycle : MonoBehaviour
{
    /// <summary>
    /// distance by level / 3 or 4
    /// </summary>
    public float distanceCycle = 1000f;

    /// <summary>
    /// indicate the importance in percent of the cycles.
    /// </summary>
    public float[] colorsCoef = new float[3];

    /// <summary>
    /// Our skyboxes
    /// </summary>
    public List<Texture2D> skyTextures;
    /// <summary>
    /// Our sky material.
    /// </summary>
    public Material skyMat;
    /// <summary>
    /// Moon
    /// </summary>
    public GameObject moonGO;
    /// <summary>
    /// Sun
    /// </summary>
    public GameObject sunGO;
    /// <summary>
    /// Position for (sun, moon)
    /// </summary>
    public List<Vector3> astresPositions;

    /// <summary>
    /// The colors, tint fir the background
    /// </summary>
    public List<Color> colorTints;

    /// <summary>
    /// A list of material for the foreground (close hills)
    /// </summary>
    public List<Material> foreGround;

    /// <summary>
    /// A list of material for the medground (furthe hills)
    /// </summary>
    public List<Material> medGround;

    /// <summary>
    /// A list of material for the background (mountains)
    /// </summary>
    public List<Material> backGround;

    private int m_insectSoundPlayer = -1;

    /// <summary>
    /// position.
    /// </summary>
    public float currentDistance;

    private float m_lastWolfTimeSoundPlayCheck = -1;
    private float m_lastSheepTimeSoundPlayCheck = -50.0f;
    private float m_lastCowTimeSoundPlayCheck = -20.0f;
    private float m_lastRoosterTimeSoundPlayCheck = -1;
    private float m_lastOwlTimeSoundPlayCheck;


    private int m_birdsSoundPlayer = -1;

    private float m_previousDistance = -1;
    private float m_normalizedDistance;
    private int m_timecycles = -1;
    private int m_dayCount;

    private float m_waitForTheLight;

    private FitFlapGameMode m_gameMode;

    /// <summary>
    /// Update.
    /// </summary>
    /// <param name="p_distance">Distance from begining of the level.</param>
    internal void SetDistance(float p_distance)
    {
        // SetTime runs first because the day check below reads currentDistance, which SetTime
        // sets.
        SetTime(p_distance);
        /* At this point we're going to the next day,
         * so we have to play the Rooster Sound and trigger the achievement
         */
        if ((int)currentDistance >= (distanceCycle * .7f) + (distanceCycle * m_dayCount))
        {
            // A day is counted when the distance passes 70% of a cycle: with distanceCycle 1000
            // the rooster and achievement fire at 700, 1700, 2700 and so on. Only one day is added
            // per call, so a jump over several cycles catches up one call at a time.
            m_dayCount++;
            ServiceLocator<GameContext>.Instance.AchievementManager.UnlockAchievement(EAchievementKey.RisingSun, 1f);
            ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Rooster", UnityEngine.Random.Range(0.9f, 1.1f));
        }
        PlayHourDependingSounds(p_distance);
    }

    /// <summary>
    /// Shows the scene at a distance of the cycle (the colours, sky and sun and moon of that time), without the sounds.
    /// </summary>
    /// <param name="p_distance">Distance from begining of the level.</param>
    internal void SetTime(float p_distance)
    {
        // the position on the level.
        this.currentDistance = p_distance;

        // the ratio according from current distance.
        this.m_normalizedDistance = this.currentDistance % distanceCycle / (distanceCycle);

        // m_normalizedDistance lies in [0, 1): 2350 with a cycle of 1000 gives 0.35. colorsCoef
        // needs at least three entries, one per layer.
        LerpMaterials(this.foreGround, this.colorsCoef[0], this.m_normalizedDistance);
        LerpMaterials(this.medGround, this.colorsCoef[1], this.m_normalizedDistance);
        LerpMaterials(this.backGround, this.colorsCoef[2], this.m_normalizedDistance);
        LerpTextures(this.m_normalizedDistance);
        LerpAstres(this.m_normalizedDistance);
    }

    /// <summary>
    /// Lights the scene for a new run from the given distance: the day count and the time-of-day sounds start over.
    /// </summary>
    /// <param name="p_distance">Distance from begining of the level.</param>
    internal void OnSceneLight(float p_distance)
    {
        // Counts the 70% marks already passed, so a run starting mid-level does not replay them.
        // Cycle 1000, distance 2500: floor(1800 / 1000) + 1 = 2, next trigger at 2700. Distance 0:
        // floor(-0.7) + 1 = 0.
        this.m_dayCount = Mathf.FloorToInt((p_distance - distanceCycle * .7f) / distanceCycle) + 1;
        // -1 matches no period, so the next sound update counts as a period switch and restarts
        // every sound timer.
        this.m_timecycles = -1;
        this.m_previousDistance = -1;
        SetTime(p_distance);
    }

    /// <summary>
    /// The flight is left: its time-of-day loops stop with it.
    /// </summary>
    private void OnDisable()
    {
        // -1 means no looping sound is held; the handle is reset so a later enable starts the loop
        // again.
        if (this.m_birdsSoundPlayer != -1)
        {
            ServiceLocator<GameContext>.Instance.SoundManager.StopSound(this.m_birdsSoundPlayer, true);
            this.m_birdsSoundPlayer = -1;
        }
        if (this.m_insectSoundPlayer != -1)
        {
            ServiceLocator<GameContext>.Instance.SoundManager.StopSound(this.m_insectSoundPlayer, true);
            this.m_insectSoundPlayer = -1;
        }
    }

    private void LerpMaterials(List<Material> p_materials, float p_colorCoef, float p_lerpCoef)
    {
        // index is the tint segment and remainder the position inside it. With 4 tints and 0.35:
        // index 1, remainder (0.35 % 0.25) * 4 = 0.4, so 40% of the way from tint 1 to tint 2. The
        // modulo makes the last segment blend back into tint 0.
        int index = Mathf.FloorToInt(p_lerpCoef * colorTints.Count);
        float remainder = p_lerpCoef != 1 ? (p_lerpCoef % (1.0f / colorTints.Count)) * colorTints.Count : 0;

        foreach (Material mat in p_materials)
        {
            mat.color = Color.Lerp(
                colorTints[index % colorTints.Count],
                colorTints[(index + 1) % colorTints.Count],
                remainder) * p_colorCoef;
        }
    }

    /// <summary>
    /// Change the sky according to the time of the day. since the material account the blending,
    /// it's easier.
    /// </summary>
    /// <param name="p_lerpCoef"></param>
    private void LerpTextures(float p_lerpCoef)
    {
        // Same split as the tints: the material blends _FirstTex into _SecondTex by the remainder,
        // and the last texture blends back into the first.
        int index = Mathf.FloorToInt(p_lerpCoef * skyTextures.Count);
        float remainder = p_lerpCoef != 1 ? (p_lerpCoef % (1.0f / skyTextures.Count)) * skyTextures.Count : 0;
        this.skyMat.SetTexture("_FirstTex", skyTextures[index]);
        this.skyMat.SetTexture("_SecondTex", skyTextures[(index + 1) % skyTextures.Count]);
        this.skyMat.SetFloat("_Blend", remainder);
    }

    /// <summary>
    /// Play the sounds depending on the time of the day.
    /// </summary>
    /// <param name="distance">Distance from begining of the level.</param>
    private void PlayHourDependingSounds(float distance)
    {
        // Fetched on first use and kept for later calls.
        if (m_gameMode == null)
        {
            m_gameMode = ServiceLocator<GameContext>.Instance.GameModes.GetCurrent<FitFlapGameMode>();
        }

        // While the avatar is dead, nothing here runs: no sounds, no timers, no candle change.
        if (m_gameMode.AvatarControl.State == AvatarControl.AvatarState.Dead)
        {
            return;
        }

        // normalize distance;
        distance %= distanceCycle;
        int time = 0;

        // The middle half of the cycle is period 0 (insects, wolf, owl); both outer quarters are
        // period 1. With a cycle of 1000, period 0 is 250 < d < 750.
        if (distance > distanceCycle / 4.0f && distance < (distanceCycle * 3.0f) / 4.0f)
        {
            time = 0;
        }
        else
        {
            // The last and first quarters are both period 1, so a cycle wrap brings no switch. A
            // drop in distance is the only sign of the wrap, and the timers are pulled back near
            // the new, small distance.
            if (distance < this.m_previousDistance)
            {
                // cicle over, lets clear
                this.m_lastSheepTimeSoundPlayCheck = distance + Random.Range(0.0f, 50.0f);
                this.m_lastCowTimeSoundPlayCheck = distance + Random.Range(0.0f, 75.0f);
                this.m_lastOwlTimeSoundPlayCheck = distance + Random.Range(0.0f, 50.0f);
            }
            time = 1;
        }
        this.m_previousDistance = distance;
        // On each period switch, wolf and rooster are re-armed to play once, and sheep, cow and
        // owl wait 25 to 75 units before their first call.
        if (this.m_timecycles != time)
        {
            // everytime we switch, let s stack up
            this.m_lastSheepTimeSoundPlayCheck = distance + Random.Range(25.0f, 50.0f);
            this.m_lastCowTimeSoundPlayCheck = distance + Random.Range(50.0f, 75.0f);
            this.m_lastWolfTimeSoundPlayCheck = -1;
            this.m_lastOwlTimeSoundPlayCheck = distance + Random.Range(25.0f, 50.0f);
            this.m_lastRoosterTimeSoundPlayCheck = -1;
            this.m_timecycles = time;

            // if we were paused, wait for the light
            if (m_gameMode.CandlePaused)
            {
                this.m_gameMode.SetCandleState(true, false);
            }
            else
            {
                this.m_gameMode.CandlePaused = true;
            }
            // Counted down by frame time below, so this is a delay of about two seconds before the
            // candle is set for the new period.
            this.m_waitForTheLight = 2;
        }

        this.m_waitForTheLight -= Time.deltaTime;
    

        switch (this.m_timecycles)
        {
            case 0:
                // remove possible sound
                if (m_birdsSoundPlayer != -1)
                {
                    ServiceLocator<GameContext>.Instance.SoundManager.StopSound(m_birdsSoundPlayer, true);
                    this.m_birdsSoundPlayer = -1;
                }
                if (this.m_insectSoundPlayer == -1)
                {
                    this.m_insectSoundPlayer = ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Insect", true, true, 1.00f);
                }
                // wolf
                if (m_lastWolfTimeSoundPlayCheck == -1)
                {
                    ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Wolf", Random.Range(0.9f, 1.1f));
                    // Any value other than -1 blocks the wolf until the next switch to period 0.
                    m_lastWolfTimeSoundPlayCheck = 1;
                }
                // The candle changes only once the delay is over and the game mode reports it is
                // not busy.
                if (!m_gameMode.IsCandleBusy() && this.m_waitForTheLight <= 0)
                {
                    this.m_gameMode.SetCandleState(false, true);
                }

                // owl
                if (distance > this.m_lastOwlTimeSoundPlayCheck)
                {
                    ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Owl", UnityEngine.Random.Range(0.9f, 1.1f));
                    // The next owl comes 25 to 100 units further on.
                    this.m_lastOwlTimeSoundPlayCheck = distance + UnityEngine.Random.Range(25, 100.0f);
                }
                break;
            case 1:
                // remove possible sound
                if (this.m_birdsSoundPlayer == -1)
                {
                    this.m_birdsSoundPlayer = ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Birds", true, true, 1.00f);
                }
                if (this.m_insectSoundPlayer != -1)
                {
                    ServiceLocator<GameContext>.Instance.SoundManager.StopSound(this.m_insectSoundPlayer, true);
                    this.m_insectSoundPlayer = -1;
                }


                if (!m_gameMode.IsCandleBusy() && this.m_waitForTheLight <= 0)
                {
                    this.m_gameMode.SetCandleState(false, false);
                }
                // rooster
                if (m_lastRoosterTimeSoundPlayCheck == -1)
                {
                    ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Rooster", Random.Range(0.9f, 1.1f));
                    // Any value other than -1 blocks the rooster until the next switch to period
                    // 1.
                    m_lastRoosterTimeSoundPlayCheck = 1;
                }
                // sheep
                if (distance > this.m_lastSheepTimeSoundPlayCheck)
                {
                    ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Sheep", UnityEngine.Random.Range(0.9f, 1.1f));
                    this.m_lastSheepTimeSoundPlayCheck = distance + UnityEngine.Random.Range(30, 75.0f);
                }

                // cow
                if (distance > this.m_lastCowTimeSoundPlayCheck)
                {
                    ServiceLocator<GameContext>.Instance.SoundManager.StartSound("SFX_Cow", UnityEngine.Random.Range(0.9f, 1.1f));
                    this.m_lastCowTimeSoundPlayCheck = distance + UnityEngine.Random.Range(30, 75.0f);
                }
                break;
        }

    }

    /// <summary>
    /// Lerp
    /// </summary>
    /// <param name="p_lerpCoef"></param>
    private void LerpAstres(float p_lerpCoef)
    {
        // Same segment and remainder split as the tints, over the positions list.
        int index = Mathf.FloorToInt(p_lerpCoef * astresPositions.Count);
        float remainder = p_lerpCoef != 1 ? (p_lerpCoef % (1.0f / astresPositions.Count)) * astresPositions.Count : 0;
        this.sunGO.transform.localPosition = Vector3.Lerp(
            this.astresPositions[index],
            this.astresPositions[(index + 1) % astresPositions.Count], remainder);

        // The moon runs half the list ahead of the sun, at the opposite point of the path. With 8
        // positions and index 1, the sun goes from 1 to 2 and the moon from 5 to 6.
        this.moonGO.transform.localPosition = Vector3.Lerp(
            this.astresPositions[(astresPositions.Count / 2 + index) % astresPositions.Count],
            this.astresPositions[(astresPositions.Count / 2 + (index + 1)) % astresPositions.Count],
            remainder);
    }
}
