using UnityEngine;
using Core;

/// <summary>
/// While enabled in the camera mode, watches the flaps: a flap while the body hardly moves (the device is shaken
/// rather than the arms flapped) is a cheat, and fires "Cheat".
/// </summary>
class FlapMotionAnticheat : MonoBehaviour
{
    [Tooltip("Body activity (MotionSkeleton global activity) under which a flap is a cheat")]
    public float MinimumActivity = 0.05f;

    [Tooltip("Vertical speed command over which the avatar flaps (as AvatarAnimator.FlapThreshold)")]
    public float FlapThreshold = 0.1f;

    [Tooltip("Seconds between two cheat warnings")]
    public float WarningCooldown = 3.0f;

    private float m_fCooldown = 0.0f;

    void Awake()
    {
        // on only while the gameplay state enables it
        enabled = false;
    }

    void OnEnable()
    {
        m_fCooldown = 0.0f;
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("ChangeVerticalSpeed", OnVerticalSpeed);
    }

    void OnDisable()
    {
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("ChangeVerticalSpeed", OnVerticalSpeed);
    }

    void Update()
    {
        if (m_fCooldown > 0.0f)
        {
            m_fCooldown -= Time.deltaTime;
        }
    }

    private void OnVerticalSpeed(BKEventParameter a_rParameter)
    {
        float fValue;
        if (!ServiceLocator<GameContext>.Instance.ModeInfo.FlapStatus || m_fCooldown > 0.0f
            || !float.TryParse(a_rParameter.stringParameter, out fValue) || fValue <= FlapThreshold)
        {
            return;
        }

        if (MotionSkeleton.getGlobalActivity() < MinimumActivity)
        {
            m_fCooldown = WarningCooldown;
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent("Cheat");
        }
    }
}
