using UnityEngine;

/// <summary>
/// The Facebook screen of the menu.
/// </summary>
class BKFBPanel : BKPanel
{
}
