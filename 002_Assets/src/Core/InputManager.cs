using UnityEngine;

namespace Core
{
    /// <summary>
    /// The player's input. While a motion game mode holds the camera (LockKinect), it runs the camera plug-in
    /// (MotionSkeleton), gives the value of each EInputAction from the tracked body and hands, and fires the
    /// vertical events of the flight each frame. In the touch mode a tap is the flap ("CastTap", fired by the
    /// game mode), so nothing is read here.
    /// </summary>
    internal class InputManager : MonoBehaviour
    {
        /// <summary>
        /// Frames of hand movement looked at for the flap value.
        /// </summary>
        [Tooltip("Frames of hand movement looked at for the flap value.")]
        public int flapDuration = 10;

        /// <summary>
        /// Hands this far under the head read as arms down (0).
        /// </summary>
        [Tooltip("Hands this far under the head read as arms down (0).")]
        public float armsDownUnderHead = 0.4f;

        /// <summary>
        /// Hands this far above the head read as arms up (1).
        /// </summary>
        [Tooltip("Hands this far above the head read as arms up (1).")]
        public float armsUpAboveHead = 0.1f;

        private bool m_Locked;
        private CameraMode m_CameraMode = CameraMode.Touch;
        private ActionPhase m_Phase = ActionPhase.Ended;

        /// <summary>
        /// Whether the camera is read: a motion mode holds it and its phase is started.
        /// </summary>
        private bool IsReadingCamera
        {
            get { return m_Locked && m_CameraMode == CameraMode.Camera && m_Phase == ActionPhase.Started; }
        }

        /// <summary>
        /// Whether the calibration view is wanted: the player plays in front of the camera.
        /// </summary>
        internal bool ShowCalibration
        {
            get { return IsReadingCamera; }
        }

        /// <summary>
        /// Whether the buttons are pressed by moving in their hotspot ("rumble") rather than by touch.
        /// </summary>
        internal bool isRumble
        {
            get { return IsReadingCamera; }
        }

        /// <summary>
        /// A game mode takes the input; with the camera, the camera plug-in starts.
        /// </summary>
        internal void LockKinect(CameraMode cameraMode, ActionPhase phase)
        {
            m_Locked = true;
            m_CameraMode = cameraMode;
            m_Phase = phase;
            if (cameraMode == CameraMode.Camera && !MotionSkeleton.isActive())
            {
                MotionSkeleton.Start();
            }
        }

        /// <summary>
        /// The game mode gives the input back; the camera plug-in stops.
        /// </summary>
        internal void UnlockKinect()
        {
            m_Locked = false;
            m_Phase = ActionPhase.Ended;
            if (MotionSkeleton.isActive())
            {
                MotionSkeleton.Stop();
            }
        }

        /// <summary>
        /// The value of an action, 0..1: Horizontal the body position across the camera picture, Vertical and
        /// Calibration the height of the arms (0 down, 1 up), Flap the up and down movement of the hands,
        /// Activity the movement of the whole body.
        /// </summary>
        internal float GetActionValue(EInputAction action)
        {
            switch (action)
            {
                case EInputAction.Horizontal:
                    return MotionSkeleton.getBodyX();
                case EInputAction.Vertical:
                case EInputAction.Calibration:
                    return ArmsHeight();
                case EInputAction.Flap:
                    return (MotionSkeleton.getActLHandY(flapDuration) + MotionSkeleton.getActRHandY(flapDuration)) / 2f;
                case EInputAction.Activity:
                    return MotionSkeleton.isActive() ? MotionSkeleton.getGlobalActivity() : 0f;
            }
            return 0f;
        }

        private float ArmsHeight()
        {
            if (!MotionSkeleton.isActive())
            {
                return 0f;
            }

            float hands = (MotionSkeleton.getLHandY() + MotionSkeleton.getRHandY()) / 2f;
            float down = MotionSkeleton.getHeadY() - armsDownUnderHead;
            float up = MotionSkeleton.getHeadY() + armsUpAboveHead;
            return Mathf.Clamp01((hands - down) / (up - down));
        }

        /// <summary>
        /// Takes the camera's frame and sends the arms' height and movement to the flight.
        /// </summary>
        private void Update()
        {
            if (!IsReadingCamera)
            {
                return;
            }

            MotionSkeleton.Update();

            BKEventParameter position = new BKEventParameter();
            // Hands out of the picture are sent as they are, under 0 or over 1: the flight reads a limit reached.
            float hands = (MotionSkeleton.getLHandY() + MotionSkeleton.getRHandY()) / 2f;
            position.stringParameter = (hands < 0f || hands > 1f ? hands : GetActionValue(EInputAction.Vertical)).ToString();
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent("ChangeVerticalPosition", position);

            BKEventParameter speed = new BKEventParameter();
            speed.stringParameter = GetActionValue(EInputAction.Flap).ToString();
            ServiceLocator<GameContext>.Instance.EventManager.FireEvent("ChangeVerticalSpeed", speed);
        }

        private void OnApplicationPause(bool pause)
        {
            MotionSkeleton.OnApplicationPause(pause);
        }

        private void OnDestroy()
        {
            if (m_Locked)
            {
                UnlockKinect();
            }
        }
    }
}
