using UnityEngine;

/// <summary>
/// The menu bar of the menu header, that slides open to show its buttons or closes to hide them.
/// </summary>
class TelescopicBar : MonoBehaviour
{
    [Tooltip("The buttons shown while the bar is open.")]
    public GameObject buttons;
    [Tooltip("Played when the bar opens.")]
    public UITweener[] openTweens = new UITweener[0];

    internal void Open()
    {
        buttons.SetActive(true);
        foreach (UITweener tweener in openTweens)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    internal void Close()
    {
        buttons.SetActive(false);
    }
}
