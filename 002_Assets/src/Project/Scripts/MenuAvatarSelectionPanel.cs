using UnityEngine;

/// <summary>
/// Holds the 3D carousel of the characters on the avatar choice screen.
/// </summary>
class MenuAvatarSelectionPanel : BKPanel
{
    /// <summary>
    /// Public, so Unity serializes it and it can be set in the inspector.
    /// </summary>
    public Carousel3D carousel;
}
