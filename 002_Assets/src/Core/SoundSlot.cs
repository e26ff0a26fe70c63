/*
 * Groups one audio clip with its source, a mute flag and a volume that defaults to 1.
 */
using UnityEngine;

namespace Core
{
    internal class SoundSlot
    {
        internal AudioData Clip;
        internal AudioSource Source;
        internal bool IsMuted;
        internal float Volume = 1f;
    };
};
