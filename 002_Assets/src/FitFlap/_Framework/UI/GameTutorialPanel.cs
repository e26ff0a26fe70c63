/*
 * Holds the tutorial's go and skip buttons and shows a weight warning when isLow is true.
 */
using UnityEngine;

class GameTutorialPanel : BKPanel
{
    public BKButton goButton;
    public BKButton skipButton;
    public GameObject weightWarning;

    internal void SetWeightWarningActive(bool isLow)
    {
        weightWarning.SetActive(isLow);
    }
}
