// Stand-in for the Unity engine (UnityEngine): the engine's own components: Camera (orthographic mapping),
// Renderer, Collider/BoxCollider (trigger boxes checked by Host.Step), AudioSource (records what
// plays in AudioSource.Played; there is no sound), AudioListener.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // Orthographic projection looking down +z: orthographicSize world units from the centre to the top edge.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            return new Vector3(Screen.width / 2f + local.x * pixelsPerUnit, Screen.height / 2f + local.y * pixelsPerUnit, local.z);
        }
    }

    public class Renderer : Component
    {
        Material m_SharedMaterial;
        bool m_OwnMaterial;

        // Like Unity: the first read makes the renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_OwnMaterial && m_SharedMaterial != null)
                {
                    m_SharedMaterial = new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" };
                    m_OwnMaterial = true;
                }
                return m_SharedMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                m_OwnMaterial = true;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The world box; a plain collider is a point at the object's position.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // Axis aligned in world space: position and scale of the object (its rotation is not applied).
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 worldSize = Vector3.Scale(size, scale);
                worldSize = new Vector3(Mathf.Abs(worldSize.x), Mathf.Abs(worldSize.y), Mathf.Abs(worldSize.z));
                return new Bounds(transform.position + Vector3.Scale(center, scale), worldSize);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        // Names of the clips played (Play, PlayOneShot) since the last Host.Reset, for hosts and tests.
        public static List<string> Played { get; } = new List<string>();

        bool m_Playing;
        float m_EndTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        // Until Stop/Pause; a clip that does not loop ends after its length.
        public bool isPlaying
        {
            get { return m_Playing && (loop || Time.unscaledTime < m_EndTime); }
        }

        public void Play()
        {
            if (clip == null)
                return;
            m_Playing = true;
            m_EndTime = Time.unscaledTime + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
            Played.Add(clip.name);
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
