using UnityEngine;

/// <summary>
/// A weight gauge: the character's boost (what its weight allows) out of its maximum, before and after a run.
/// </summary>
class WeightSliderWidget : MonoBehaviour
{
    [Tooltip("The boost before the run.")]
    public UISlider previousGauge;
    [Tooltip("The boost now.")]
    public UISlider currentGauge;
    public UILabel boostLabel;
    public UILabel caloriesLabel;
    public UISprite characterSprite;
    [Tooltip("Shown while the character is locked.")]
    public GameObject lockIcon;

    /// <summary>
    /// Shows the boost before (tier) and after the run, the weight lost and the character.
    /// </summary>
    internal void SetWeights(int a_tier, int a_currentBoost, int a_maxBoostWithBonus, int a_calories, string a_spriteName)
    {
        previousGauge.value = Ratio(a_tier, a_maxBoostWithBonus);
        currentGauge.value = Ratio(a_currentBoost, a_maxBoostWithBonus);
        boostLabel.text = a_currentBoost.ToString() + " m";
        caloriesLabel.text = "- " + a_calories.ToString() + "g";
        characterSprite.spriteName = a_spriteName;
    }

    /// <summary>
    /// Shows the boost out of its maximum, and whether the character is locked.
    /// </summary>
    internal void SetSliderValue(int a_current, int a_max, bool a_isLocked)
    {
        previousGauge.value = Ratio(a_current, a_max);
        currentGauge.value = Ratio(a_current, a_max);
        boostLabel.text = a_current.ToString() + " / " + a_max.ToString() + " m";
        lockIcon.SetActive(a_isLocked);
    }

    static float Ratio(int a_value, int a_max)
    {
        return a_max > 0 ? (float)a_value / a_max : 0f;
    }
}
