using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Plays the named sounds and musics, each on an AudioSource of its own, and gives each play an id to stop it.
    /// Keeps the volume of each AudioCategory, saved in the PlayerPrefs so that it lasts from one run to the next.
    /// </summary>
    internal class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds taken by a fading sound to rise to its volume or to fall silent.
        /// </summary>
        [Tooltip("Seconds taken by a fading sound to rise to its volume or to fall silent.")]
        public float fadeDuration = 0.5f;

        private Dictionary<string, AudioData> m_Sounds = new Dictionary<string, AudioData>();
        private Dictionary<int, SoundSlot> m_Slots = new Dictionary<int, SoundSlot>();
        private Dictionary<int, float> m_FadeLevels = new Dictionary<int, float>();
        private Dictionary<int, float> m_FadeSpeeds = new Dictionary<int, float>();
        private Stack<AudioSource> m_FreeSources = new Stack<AudioSource>();
        private float[] m_Volumes;
        private int m_NextId = 1;

        /// <summary>
        /// The saved volume of a category (1 until it is changed).
        /// </summary>
        internal static float SavedVolume(AudioCategory category)
        {
            return PlayerPrefs.GetFloat("Volume" + category, 1f);
        }

        private float[] Volumes
        {
            get
            {
                if (m_Volumes == null)
                {
                    m_Volumes = new float[(int)AudioCategory.Count];
                    for (int i = 0; i < m_Volumes.Length; i++)
                    {
                        m_Volumes[i] = SavedVolume((AudioCategory)i);
                    }
                }
                return m_Volumes;
            }
        }

        /// <summary>
        /// Plays a sound effect once.
        /// </summary>
        /// <returns>The id of the play.</returns>
        internal int StartSound(string name, float volume)
        {
            return Play(name, AudioCategory.Sfx, false, false, volume);
        }

        /// <summary>
        /// Plays a sound effect, looping or not, rising from silence if fadeIn.
        /// </summary>
        /// <returns>The id of the play.</returns>
        internal int StartSound(string name, bool loop, bool fadeIn, float volume)
        {
            return Play(name, AudioCategory.Sfx, loop, fadeIn, volume);
        }

        /// <summary>
        /// Stops a play, at once or fading out.
        /// </summary>
        /// <returns><c>true</c> if the play was still going.</returns>
        internal bool StopSound(int id, bool fadeOut)
        {
            SoundSlot slot;
            if (!m_Slots.TryGetValue(id, out slot))
            {
                return false;
            }

            if (fadeOut && fadeDuration > 0f)
            {
                if (!m_FadeLevels.ContainsKey(id))
                {
                    m_FadeLevels[id] = 1f;
                }
                m_FadeSpeeds[id] = -1f / fadeDuration;
            }
            else
            {
                Release(id, slot);
            }
            return true;
        }

        /// <summary>
        /// Plays a music.
        /// </summary>
        /// <returns>The id of the play.</returns>
        internal int PlayMusic(string name, bool loop, float volume)
        {
            return Play(name, AudioCategory.Music, loop, false, volume);
        }

        /// <summary>
        /// Stops a music.
        /// </summary>
        /// <returns><c>true</c> if the music was still playing.</returns>
        internal bool StopMusic(int id)
        {
            return StopSound(id, false);
        }

        /// <summary>
        /// Sets and saves the volume of a category; the sounds playing in it follow.
        /// </summary>
        internal void ChangeVolume(AudioCategory category, float volume)
        {
            volume = Mathf.Clamp01(volume);
            if (Volumes[(int)category] == volume)
            {
                return;
            }

            Volumes[(int)category] = volume;
            PlayerPrefs.SetFloat("Volume" + category, volume);
            foreach (KeyValuePair<int, SoundSlot> entry in m_Slots)
            {
                ApplyVolume(entry.Key, entry.Value);
            }
        }

        internal float GetVolume(AudioCategory category)
        {
            return Volumes[(int)category];
        }

        private int Play(string name, AudioCategory category, bool loop, bool fadeIn, float volume)
        {
            string key = category + "/" + name;
            AudioData data;
            if (!m_Sounds.TryGetValue(key, out data))
            {
                data = new AudioData();
                data.Name = name;
                data.Clip = Resources.Load<AudioClip>(name);
                data.Category = category;
                m_Sounds[key] = data;
            }

            SoundSlot slot = new SoundSlot();
            slot.Clip = data;
            slot.Source = m_FreeSources.Count > 0 ? m_FreeSources.Pop() : gameObject.AddComponent<AudioSource>();
            slot.Volume = volume;
            slot.Source.clip = data.Clip;
            slot.Source.loop = loop;

            int id = m_NextId++;
            m_Slots[id] = slot;
            if (fadeIn && fadeDuration > 0f)
            {
                m_FadeLevels[id] = 0f;
                m_FadeSpeeds[id] = 1f / fadeDuration;
            }
            ApplyVolume(id, slot);
            slot.Source.Play();
            return id;
        }

        private void ApplyVolume(int id, SoundSlot slot)
        {
            float fade;
            if (!m_FadeLevels.TryGetValue(id, out fade))
            {
                fade = 1f;
            }
            slot.Source.volume = Mathf.Clamp01(slot.Volume * Volumes[(int)slot.Clip.Category] * fade);
            slot.Source.mute = slot.IsMuted;
        }

        private void Release(int id, SoundSlot slot)
        {
            slot.Source.Stop();
            slot.Source.clip = null;
            m_FreeSources.Push(slot.Source);
            m_Slots.Remove(id);
            m_FadeLevels.Remove(id);
            m_FadeSpeeds.Remove(id);
        }

        /// <summary>
        /// Moves the fades on and frees the sources of the plays that have ended.
        /// </summary>
        private void Update()
        {
            List<int> ended = new List<int>();
            foreach (KeyValuePair<int, SoundSlot> entry in m_Slots)
            {
                float speed;
                if (m_FadeSpeeds.TryGetValue(entry.Key, out speed))
                {
                    float level = Mathf.Clamp01(m_FadeLevels[entry.Key] + speed * Time.unscaledDeltaTime);
                    m_FadeLevels[entry.Key] = level;
                    if (speed > 0f && level >= 1f)
                    {
                        m_FadeSpeeds.Remove(entry.Key);
                        m_FadeLevels.Remove(entry.Key);
                    }
                    else if (speed < 0f && level <= 0f)
                    {
                        ended.Add(entry.Key);
                        continue;
                    }
                    ApplyVolume(entry.Key, entry.Value);
                }

                if (!entry.Value.Source.isPlaying)
                {
                    ended.Add(entry.Key);
                }
            }

            foreach (int id in ended)
            {
                Release(id, m_Slots[id]);
            }
        }
    }
}
