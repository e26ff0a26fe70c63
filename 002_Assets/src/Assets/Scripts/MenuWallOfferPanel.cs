/*
 * Builds a scrollable list of achievement offer widgets, one per key reported by the game
 * context's achievement manager. Awake clears the scroll view, creates a widget for each key, and
 * anchors it below the previous one. The built widgets are stored so OnEnable can refresh their
 * content when the localization language has changed since the last build or refresh. Other code
 * can switch tabs and replay coin button tweens by index.
 */
using UnityEngine;
using Core;

class MenuWallOfferPanel : BKMenuPanel
{
    public SingleSelectionGroup tabs;
    public UIScrollView scrollAchievements;
    public GameObject achievementPrefabs;
    public GameObject achievementIncrementalPrefabs;
    public GameObject RestorePurchaseButton;
    public Camera uiCamera;
    public UITweener[] CoinsButtonTween;
    private OfferWidget[] achievements;
    private string lang = string.Empty;

    protected override void Awake()
    {
        base.Awake();
        // Passing true also finds inactive children, so every existing widget is removed before
        // rebuilding, and DestroyImmediate removes them at once instead of at the end of the
        // frame.
        OfferWidget[] children = scrollAchievements.GetComponentsInChildren<OfferWidget>(true);
        // This language is compared in OnEnable to decide whether the widgets need new text.
        lang = Localization.language;
        foreach (OfferWidget child in children)
        {
            DestroyImmediate(child.gameObject);
        }

        GameObject lastAchievement = null;
        // The array has one slot per key, and the loop below fills one slot per key in the same
        // enumeration.
        achievements = new OfferWidget[ServiceLocator<GameContext>.Instance.AchievementManager.GetAchievements().Keys.Count];
        int i = 0;
        foreach (EAchievementKey key in ServiceLocator<GameContext>.Instance.AchievementManager.GetAchievements().Keys)
        {
            // get db entry, if applicable
            GameObject go = null;
            if (ServiceLocator<GameContext>.Instance.AchievementManager.GetAchievementEntry(key) is AccumulationStageAchievement)
            {
                go = Instantiate(achievementIncrementalPrefabs);
            }
            else
            {
                go = Instantiate(achievementPrefabs);
            }
            OfferWidget widget = go.GetComponent<OfferWidget>();
            UIAnchor anchor = go.GetComponent<UIAnchor>();
            go.transform.parent = scrollAchievements.gameObject.transform;
            go.transform.position = new Vector3(0, 0, 0);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.rotation = Quaternion.identity;
            widget.achievementKey = key;
            anchor.uiCamera = uiCamera;

            // The first widget is pinned to the top of the scroll view, and each later one to the
            // bottom of the widget before it, so the third hangs from the second.
            if (lastAchievement == null)
            {
                anchor.container = scrollAchievements.gameObject;
                anchor.side = UIAnchor.Side.Top;
            }
            else
            {
                anchor.container = lastAchievement.gameObject;
                anchor.side = UIAnchor.Side.Bottom;
            }

            // This fills in the widget's data before it is stored.
            widget.OnDataChanged(null);
            achievements[i] = widget;
            i++;
            lastAchievement = go;
        }
    }

    void OnEnable()
    {
        // Forces the update of the UI data for the offer panel.
        // This has to be done in order to update the language properly.
        if (lang != Localization.language)
        {
            for (int i = 0; i < achievements.Length; i++)
            {
                achievements[i].OnDataChanged(null);
            }
            lang = Localization.language;
        }
    }


    internal void SelectSecondTab()
    {
        tabs.OnSelectionChange(1);
    }

    internal void SelectFirstTab()
    {
        tabs.OnSelectionChange(0);
    }

    internal void PlayCoinsTween(int offerType)
    {
        // The offer type is used directly as an index into the tween array. Resetting first makes
        // the tween play from its start on every call.
        CoinsButtonTween[offerType].ResetToBeginning();
        CoinsButtonTween[offerType].PlayForward();
    }

}
