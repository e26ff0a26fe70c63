using UnityEngine;

/// <summary>
/// The avatar choice screen (panel "MenuASelectionPanel"): the character's name, weight gauge and speech bubble,
/// the carousel arrows, the free flaps offer and the Play or Buy button.
/// </summary>
class MenuSelectionPanel : BKPanel
{
    public UILabel nameLabel;
    public WeightSliderWidget weightGauge;
    [Tooltip("The speech bubble of the character.")]
    public UILabel speechLabel;
    public UILabel freeFlapsLabel;
    public BKButton leftArrow;
    public BKButton rightArrow;
    public BKButton playButton;
    public UILabel playButtonLabel;
    public BKButton buyButton;
    public UILabel buyButtonLabel;
    [Tooltip("Played when the character flaps.")]
    public UITweener[] flapTweens = new UITweener[0];

    internal void SetFreeFlapAmount(int a_amount)
    {
        freeFlapsLabel.text = "+ " + a_amount.ToString();
    }

    internal void ShowRightArrow()
    {
        rightArrow.gameObject.SetActive(true);
    }

    internal void ShowLeftArrow()
    {
        leftArrow.gameObject.SetActive(true);
    }

    internal void HideRightArrow()
    {
        rightArrow.gameObject.SetActive(false);
    }

    internal void HideLeftArrow()
    {
        leftArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows or hides the speech bubble with a text.
    /// </summary>
    internal void SetText(bool a_showBubble, string a_text)
    {
        speechLabel.text = a_text;
        speechLabel.gameObject.SetActive(a_showBubble);
    }

    /// <summary>
    /// Shows the character's name.
    /// </summary>
    internal void SetText(string a_name)
    {
        nameLabel.text = a_name;
    }

    internal void PlayFlapAnim()
    {
        foreach (UITweener tweener in flapTweens)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    internal void HideInfosWidget()
    {
        nameLabel.gameObject.SetActive(false);
        weightGauge.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the character's infos again, with the weight gauge.
    /// </summary>
    internal void SetWeightStickValue()
    {
        nameLabel.gameObject.SetActive(true);
        weightGauge.gameObject.SetActive(true);
    }

    internal void ShowBuyButton()
    {
        playButton.gameObject.SetActive(false);
        buyButton.gameObject.SetActive(true);
        buyButtonLabel.text = Localization.Get("MENU_BUY");
    }

    internal void ShowPlayButton()
    {
        buyButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(true);
        playButtonLabel.text = Localization.Get("MENU_PLAY");
    }
}
