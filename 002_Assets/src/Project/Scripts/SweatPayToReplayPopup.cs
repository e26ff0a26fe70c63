using UnityEngine;

/// <summary>
/// Tells the player the sweat room is locked and offers to pay to play ("PayToPlay").
/// </summary>
class SweatPayToReplayPopup : BKPanel
{
    public UILabel messageLabel;

    internal void SetMessage(string a_message)
    {
        messageLabel.text = a_message;
    }
}
