/*
 * Pulls coins toward the avatar for a limited time while a magnet is on. Activate sets the timer
 * and range and shows the magnet on the avatar's animator. Update moves coins within range each
 * frame during play and counts the timer down, and Stop clears it.
 */
using UnityEngine;
using Core;

public class MagnetEffect : MonoBehaviour
{
    [Tooltip("Speed at which the attracted coins come to the avatar, world units per second")]
    public float AttractionSpeed = 12.0f;

    /// <summary>
    /// The avatar attracting the coins (set by AvatarControl).
    /// </summary>
    internal AvatarControl Avatar;

    private float m_fRemainingTime = 0.0f;
    private float m_fRange = 0.0f;

    internal bool IsActive
    {
        get { return m_fRemainingTime > 0.0f; }
    }

    /// <summary>
    /// For the given seconds of flight, the coins within the given range (world units) move to the avatar.
    /// </summary>
    public void Activate(float a_fDuration, float a_fRange)
    {
        // Keeps the longer of the two durations: 2 s left plus a new 5 s gives 5 s, while 5 s left
        // plus a new 2 s stays 5 s. The range always takes the newest value, and Avatar must
        // already be set.
        m_fRemainingTime = Mathf.Max(m_fRemainingTime, a_fDuration);
        m_fRange = a_fRange;
        if (Avatar.Animator != null)
        {
            Avatar.Animator.SwitchMagnet(true);
        }
    }

    /// <summary>
    /// Ends the magnet at once.
    /// </summary>
    internal void Stop()
    {
        m_fRemainingTime = 0.0f;
        if (Avatar != null && Avatar.Animator != null)
        {
            Avatar.Animator.SwitchMagnet(false);
        }
    }

    void Update()
    {
        if (!IsActive)
        {
            return;
        }
        if (Avatar.State == AvatarControl.AvatarState.Dead)
        {
            Stop();
            return;
        }
        // Outside the Game state the timer pauses instead of running down.
        if (Avatar.State != AvatarControl.AvatarState.Game)
        {
            return;
        }

        FitFlapGameMode level = ServiceLocator<GameContext>.Instance.GameModes.GetCurrent<FitFlapGameMode>();
        if (level != null && level.CoinsManager != null)
        {
            Vector3 avatarPosition = Avatar.transform.position;
            foreach (ACollectibles collectible in level.CoinsManager.Collectibles)
            {
                if (collectible.Type == CollectibleType.Coin)
                {
                    Vector3 position = collectible.transform.position;
                    if (Vector3.Distance(position, avatarPosition) <= m_fRange)
                    {
                        // Each coin moves at most AttractionSpeed times the frame time, e.g. 12 ×
                        // 0.02 s = 0.24 units, and never past the avatar.
                        collectible.transform.position = Vector3.MoveTowards(position, avatarPosition, AttractionSpeed * Time.deltaTime);
                    }
                }
            }
        }

        m_fRemainingTime -= Time.deltaTime;
        if (m_fRemainingTime <= 0.0f)
        {
            Stop();
        }
    }
}
