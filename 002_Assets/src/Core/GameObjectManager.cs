using UnityEngine;

namespace Core
{
	/// <summary>
	/// A behaviour living on its own GameObject that runs the coroutines of objects which are not behaviours
	/// or may go inactive meanwhile.
	/// </summary>
	internal class GameObjectManager : MonoBehaviour
	{
	}
}
