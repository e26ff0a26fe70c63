// Stand-in for the anti-cheat reporting service: a reported crash is logged to the console.
using UnityEngine;

namespace Core
{
	/// <summary>
	/// Anti-cheat configuration: whether the flap anti-cheat runs during the flight.
	/// </summary>
	internal class DataStore
	{
		internal bool enableAntiCheat = true;
	}

	/// <summary>
	/// Anti-cheat reporter: told of each obstacle crash of the flight; it logs it.
	/// </summary>
	internal class AntiCheat
	{
		internal void Crash()
		{
			Debug.Log("[AntiCheat] crash reported");
		}
	}
}
