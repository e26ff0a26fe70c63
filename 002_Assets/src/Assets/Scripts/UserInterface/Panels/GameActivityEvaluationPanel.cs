using UnityEngine; 

internal class GameActivityEvaluationPanel : BKPanel 
{
    public UISprite flapCountSprite;

    // # INTERNAL METHODS
    internal void SetFlapCount(int a_iImpulseCount)
    {
    }

    internal void Refresh()
    {
    }

    internal void PlayFlapCount(int a_iPourcent)
    {
        flapCountSprite.spriteName = "Texte_" + a_iPourcent;
        foreach(var twe in flapCountSprite.GetComponents<UITweener>())
        {
            twe.ResetToBeginning();
            twe.PlayForward();
        }
    }
}
