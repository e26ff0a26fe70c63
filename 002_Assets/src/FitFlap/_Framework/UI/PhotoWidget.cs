using UnityEngine;

/// <summary>
/// A photo in a frame (result and leaderboard screens); the selected one wiggles in front of the others.
/// </summary>
class PhotoWidget : MonoBehaviour
{
    public GameObject photoFrame;
    public UISprite frameSprite;
    [Tooltip("The tween that wiggles the selected photo.")]
    public TweenScale loopTweener;

    /// <summary>
    /// The picture shown in the frame.
    /// </summary>
    internal Texture2D photo;

    internal void SetPhoto(Texture2D a_photo)
    {
        photo = a_photo;
    }

    /// <summary>
    /// Puts the photo at the given drawing depth (higher is in front).
    /// </summary>
    internal void ShowPhotoFrame(int a_depth)
    {
        frameSprite.depth = a_depth;
    }

    /// <summary>
    /// Shows the frame of the selected photo and makes it wiggle.
    /// </summary>
    internal void ShowPhotoFrame()
    {
        photoFrame.SetActive(true);
        loopTweener.enabled = true;
    }

    internal void HidePhotoFrame()
    {
        photoFrame.SetActive(false);
        loopTweener.enabled = false;
    }
}
