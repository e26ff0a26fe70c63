using UnityEngine;

/// <summary>
/// The call-to-action popup offering to lose weight at once.
/// </summary>
class MenuLoseWeight : BKPanel
{
    public UILabel amountLabel;

    internal void SetAmountText(string a_text)
    {
        amountLabel.text = a_text;
    }
}
