/*
 * Base for components that Package.Unlock hands an unlock value to.
 */
using UnityEngine;

public abstract class AUnlockable : MonoBehaviour
{
    internal abstract void ApplyUnlock(int value);
}
