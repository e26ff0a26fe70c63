/*
 * UI widget that shows a character sprite, two gauges and two labels for a weight change. Each
 * gauge shows its distance from a reference weight as a fraction of that reference. The labels
 * truncate toward zero; the "+ " prefix appears for zero or positive weight, but only for strictly
 * positive boost.
 */
using UnityEngine;

internal class CharacterWeightGainWidget : MonoBehaviour
{
    public UISprite characterSprite;
    public UISlider currentGauge;
    public UISlider modifcationGauge;
    public UILabel bonusBoostLabel;
    public UILabel weightDifferenceLabel;

	internal void SetSprite(string spriteName)
	{
        characterSprite.spriteName = spriteName;
	}
	
	internal void SetGauges(float modifiedWeight, float currentWeight, float referenceWeight)
	{
		// Example: with reference 5, a modified weight of 6 gives 0.2, and 4 also gives 0.2
		// because the sign is dropped.
		modifcationGauge.value = Mathf.Abs((modifiedWeight - referenceWeight) / referenceWeight);
        currentGauge.value = Mathf.Abs((currentWeight - referenceWeight) / referenceWeight);
	}

	internal void SetLabels(float bonusBoost, float weightDifference)
	{
		// Example: 12.7 shows "+ 12 g" and -3.9 shows "-3 g".
		if (weightDifference >= 0f)
        {
            weightDifferenceLabel.text = "+ " + ((int)weightDifference).ToString() + " g";
        }
        else
        {
            weightDifferenceLabel.text = ((int)weightDifference).ToString() + " g";
        }

        // A zero boost shows "0 m", without the plus sign.
        if (bonusBoost > 0f)
        {
            bonusBoostLabel.text = "+ " + ((int)bonusBoost).ToString() + " m";
        }
        else
        {
            bonusBoostLabel.text = ((int)bonusBoost).ToString() + " m";
        }
	}
}
