using UnityEngine;

namespace Core
{
    /// <summary>
    /// A named sound: its clip, loaded from Resources by name, and the volume category it plays in.
    /// </summary>
    internal class AudioData
    {
        internal string Name;
        internal AudioClip Clip;
        /// <summary>
        /// Selects which volume setting applies when the clip plays.
        /// </summary>
        internal AudioCategory Category;
    }
}
