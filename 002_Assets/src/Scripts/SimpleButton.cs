using System;
using UnityEngine;

/// <summary>
/// A plain button that raises onClick when it is clicked while enabled (e.g. the +/- buttons of a spinner).
/// </summary>
internal class SimpleButton : MonoBehaviour
{
    internal event Action onClick;

    void OnClick()
    {
        if (enabled && onClick != null)
        {
            onClick();
        }
    }
}
