/*
 * Passes a character's name and weight values to a weight gain widget, and sets text on two labels
 * of this popup.
 */
using UnityEngine;

class MenuWeightGainPopup : BKMenuPanel
{
    public CharacterWeightGainWidget characterWeightGainsWidget;
    public UILabel msgWelcomeLabel;
    public UILabel loseWeightVideoLabel;
    
    internal void SetWeightGains(string characterName, float expectedWeight, float initialWeight, float actualWeight, float originalWeight)
    {
        characterWeightGainsWidget.SetSprite(characterName);
        // The label gets the expected weight times 1000, so 0.5 becomes 500, while the gauge range
        // ends at actual plus the unscaled expected weight.
        characterWeightGainsWidget.SetLabels(initialWeight, expectedWeight * 1000);
        characterWeightGainsWidget.SetGauges(actualWeight, actualWeight + expectedWeight, originalWeight);
    }

    internal void SetWelcomeMessage(string msg)
    {
        msgWelcomeLabel.text = msg;
    }

    internal void SetLoseWeightVideoText(string msg)
    {
        loseWeightVideoLabel.text = msg;
    }
}
