/*
 * Shows the boost distance against the maximum distance as a label and two sliders.
 */
using UnityEngine;

class GameIntroPanel : BKPanel {

    public UISlider boostSlider;
    public UISlider thumbSlider;
    public UILabel maxLabelBoost;
    public UILabel boostLabel;
    public UILabel descriptionLabel;
    
    float flMaxDistance = 0;
    float flBoostDistance = 0;

    internal void SetBoostDistance(int iBoostDistance, int iMaxDistance)
    {        
        boostLabel.text	= iBoostDistance.ToString() + " m";
        
        flMaxDistance = iMaxDistance;
        flBoostDistance = iBoostDistance;

        // Ratio of boost to maximum: 300 of 1200 gives 0.25. An iMaxDistance of 0 makes the float
        // division yield infinity or NaN.
        float flProgress = flBoostDistance / flMaxDistance;
        boostSlider.value = flProgress;
        thumbSlider.value = flProgress;
        maxLabelBoost.text = flMaxDistance.ToString() + " m";
    }

    internal void UpdateBoostSlider(float flProgress)
    {
        float flPreProgress = flBoostDistance / flMaxDistance;
        // Only the boost slider is scaled: at a ratio of 0.25 and flProgress 0.5 it reads 0.125,
        // while the thumb stays at 0.25.
        boostSlider.value = flPreProgress * flProgress;
    }

}
