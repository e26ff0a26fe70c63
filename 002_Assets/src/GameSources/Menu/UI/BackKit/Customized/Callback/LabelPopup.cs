using UnityEngine;

/// <summary>
/// A call-to-action popup showing one value (e.g. the flaps it rewards).
/// </summary>
class LabelPopup : BKPanel
{
    public UILabel valueLabel;

    internal void SetLabelValue(string a_value)
    {
        valueLabel.text = a_value;
    }
}
