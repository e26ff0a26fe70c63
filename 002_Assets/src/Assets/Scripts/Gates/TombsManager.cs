using UnityEngine;
using System.Collections.Generic;
using Core;

/// <summary>
/// Puts the friends' tombstones at the distances where their best runs ended, as the run comes to them, scrolls
/// them with the ground and recycles them behind. The generator says where the next tomb is (none: -1).
/// </summary>
public class TombsManager : MonoBehaviour
{
    public TombsCreator Creator;
    public TombsGenerator Generator;

    private List<Tomb> m_liTombs = new List<Tomb>();
    private bool m_bContinue = false;
    private float m_fCurrentScore = 0.0f;
    private float m_fTombsVelocity = 0.0f;
    private float m_fCurrentAvatarXPosition = 0.0f;

    #region Properties

    /// <summary>
    /// Set when the player pays to continue: the next ResetZero keeps the tombs.
    /// </summary>
    public bool Continue
    {
        get { return m_bContinue; }
        set { m_bContinue = value; }
    }

    /// <summary>
    /// Distance of the run.
    /// </summary>
    public float CurrentScore
    {
        get { return m_fCurrentScore; }
        set { m_fCurrentScore = value; }
    }

    /// <summary>
    /// Scrolling speed of the tombs, world units per second (negative: to the left).
    /// </summary>
    public float TombsVelocity
    {
        get { return m_fTombsVelocity; }
        set { m_fTombsVelocity = value; }
    }

    /// <summary>
    /// Horizontal place of the avatar: a tomb stands there when the run reaches its distance.
    /// </summary>
    public float CurrentAvatarXPosition
    {
        get { return m_fCurrentAvatarXPosition; }
        set { m_fCurrentAvatarXPosition = value; }
    }

    #endregion

    public void ResetZero()
    {
        if (!m_bContinue)
        {
            foreach (Tomb tomb in m_liTombs)
            {
                Creator.RecycleTomb(tomb);
            }
            m_liTombs.Clear();
        }
        else
        {
            m_bContinue = false;
        }
    }

    /// <summary>
    /// One frame: the tombs scroll, the next one is put when its distance comes within the generation range, and
    /// the ones behind are recycled.
    /// </summary>
    public void TryToAddOrRemoveTombs()
    {
        foreach (Tomb tomb in m_liTombs)
        {
            Vector3 position = tomb.transform.localPosition;
            position.x += m_fTombsVelocity * Time.deltaTime;
            tomb.transform.localPosition = position;
        }

        float nextTombScore = Generator.NextTombScorePosition;
        if (nextTombScore >= 0.0f && m_fCurrentAvatarXPosition + nextTombScore - m_fCurrentScore < GatesManager.GenerationRight)
        {
            Material pictureMaterial;
            string id, friendName;
            float y, score;
            Generator.GenerateValuesNextTomb(out pictureMaterial, out id, out y, out score, out friendName);
            Tomb tomb = Creator.AddTomb(m_fCurrentAvatarXPosition + score - m_fCurrentScore, y, pictureMaterial, id, friendName);
            if (tomb != null)
            {
                m_liTombs.Add(tomb);
            }
        }

        for (int i = m_liTombs.Count - 1; i >= 0; i--)
        {
            if (m_liTombs[i].transform.localPosition.x < GatesManager.RecycleLeft)
            {
                Creator.RecycleTomb(m_liTombs[i]);
                m_liTombs.RemoveAt(i);
            }
        }
    }
}
