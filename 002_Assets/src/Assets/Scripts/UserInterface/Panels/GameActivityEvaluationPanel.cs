/*
 * Panel whose PlayFlapCount shows the count as the sprite Texte_ followed by the number and
 * restarts each tweener on it; SetFlapCount and Refresh do nothing.
 */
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

    internal void PlayFlapCount(int a_iFlapCount)
    {
        flapCountSprite.spriteName = "Texte_" + a_iFlapCount;
        foreach(var tweener in flapCountSprite.GetComponents<UITweener>())
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }
}
