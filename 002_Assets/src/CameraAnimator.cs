/*
 * Chooses, each frame, which point index every MoveFromPointToPoint in PointsMachines heads for,
 * by checking the phase flags in the order calibration, intro, outro, game. Intro and outro share
 * one timer and fire a game event through the EventManager when their duration passes. Update only
 * sets targets, so AnimateCamera must also be called for the machines to move.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class CameraAnimator : MonoBehaviour
{

    bool calibrationPlaying, introPlaying, outroPlaying, gamePlaying;
    public float IntroDuration = 4;
    public float IntroTargetScore;
    public float OutroDuration;

    private CameraAnimator()
    {
    }

    /// <summary>
    /// Each phase setter restarts the shared timer, so switching a phase on or off begins the next
    /// phase from zero.
    /// </summary>
    public bool PlayIntro
    {
        get
        {
            return introPlaying;
        }
        set
        {
            elapsedTime = 0.0f;
            introPlaying = value;
        }
    }

    public bool PlayOutro
    {
        get
        {
            return outroPlaying;
        }
        set
        {
            elapsedTime = 0.0f;
            outroPlaying = value;
        }
    }

    public bool PlayGame
    {
        get
        {
            return gamePlaying;
        }
        set
        {
            elapsedTime = 0.0f;
            gamePlaying = value;
        }
    }

    public bool PlayCalibration
    {
        get
        {
            return calibrationPlaying;
        }
        set
        {
            elapsedTime = 0.0f;
            calibrationPlaying = value;
        }
    }

    private float elapsedTime;

    /// <summary>
    /// Elapsed time over IntroDuration, e.g. 3 s of 4 gives 0.75; the timer only advances during
    /// intro and outro.
    /// </summary>
    public float IntroCompletionRatio
    {
        get
        {
            return elapsedTime / IntroDuration;
        }
    }

    public List<MoveFromPointToPoint> PointsMachines;
    public int AvatarPointIndex = 1;
    public int GamePointIndex;

    public void Update()
    {

        // Calibration outranks every other flag and holds the game point without advancing the
        // timer.
        if (PlayCalibration)
        {
            foreach (MoveFromPointToPoint machine in PointsMachines)
            {
                machine.TargetPoint = GamePointIndex;
            }
            return;
        }

        if (PlayIntro)
        {
            elapsedTime += Time.deltaTime;
            // With IntroDuration 4, the camera aims at the avatar point for the first 3 s and at
            // the game point from 3 s to 4 s. After 4 s the intro ends and the targets are left as
            // they are on that last frame.
            if (elapsedTime > IntroDuration)
            {
                PlayIntro = false;
                elapsedTime = 0.0f;
                ServiceLocator<GameContext>.Instance.EventManager.FireEvent("ReachedBoostDistance");
            }else if(elapsedTime  < IntroDuration*3.0f/4.0f)
            {
                foreach (MoveFromPointToPoint machine in PointsMachines)
                {
                    machine.TargetPoint = AvatarPointIndex;
                }
                return;
            }
            else if (elapsedTime >= IntroDuration * 3.0f/4.0f)
            {
                foreach (MoveFromPointToPoint machine in PointsMachines)
                {
                    machine.TargetPoint = GamePointIndex;
                }
                return;
            }

        }
        else if (PlayOutro)
        {
            elapsedTime += Time.deltaTime;
            // Until OutroDuration passes, the camera aims at the avatar point; after that the flag
            // is cleared and the end event fires.
            if (elapsedTime > OutroDuration)
            {
                PlayOutro = false;
                elapsedTime = 0.0f;
                ServiceLocator<GameContext>.Instance.EventManager.FireEvent("EndOfCameraOutroAnimation");
            }
            else if (elapsedTime < OutroDuration)
            {
                foreach (MoveFromPointToPoint machine in PointsMachines)
                {
                    machine.TargetPoint = AvatarPointIndex;
                }
                return;
            }
        }
        else if (PlayGame)
        {
            foreach (MoveFromPointToPoint machine in PointsMachines)
            {
                machine.TargetPoint = GamePointIndex;
            }
            return;
        }
        else
        {
            elapsedTime = 0.0f;
        }

    }


    public void AnimateCamera()
    {
        foreach (MoveFromPointToPoint machine in PointsMachines)
        {
            machine.UpdateAnimation();
        }
    }
}
