/*
 * Sound, audio settings, input and network reachability services of the game context. The sound
 * and input managers are components on GameObjects created together with the context.
 */
using UnityEngine;

namespace Core
{
    /// <summary>
    /// The services of sound, input and network.
    /// </summary>
    partial class GameContext
    {
        internal SoundManager SoundManager = new GameObject("SoundManager").AddComponent<SoundManager>();

        internal AudioSettings AudioSettings = new AudioSettings();

        internal InputManager inputManager = new GameObject("InputManager").AddComponent<InputManager>();

        internal NetworkInfo Connectivity = new NetworkInfo();
    }
}
