using System.Collections.Generic;
using UnityEngine;
using Core;

/// <summary>
/// The menu's leaderboard: one tab of rows per flight mode (Motion, Touch); the tab buttons
/// ("OnMotionTabSelected", "OnTouchTabSelected") switch the tab shown.
/// </summary>
class MenuLeaderboardPanel : BKPanel
{
    [Tooltip("Holds the rows of the Motion tab.")]
    public GameObject motionTab;
    [Tooltip("Holds the rows of the Touch tab.")]
    public GameObject touchTab;

    /// <summary>
    /// The rows of each tab, best first.
    /// </summary>
    internal Dictionary<EGameModeType, List<LeaderboardRowData>> rows = new Dictionary<EGameModeType, List<LeaderboardRowData>>();

    /// <summary>
    /// The tab shown.
    /// </summary>
    internal EGameModeType selectedTab = EGameModeType.Motion;

    private Dictionary<EGameModeType, List<GameLeaderboardRow>> rowWidgets = new Dictionary<EGameModeType, List<GameLeaderboardRow>>();

    void OnEnable()
    {
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("OnMotionTabSelected", OnMotionTabSelected);
        ServiceLocator<GameContext>.Instance.EventManager.Subscribe("OnTouchTabSelected", OnTouchTabSelected);
        SelectTab(selectedTab);
    }

    void OnDisable()
    {
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("OnMotionTabSelected", OnMotionTabSelected);
        ServiceLocator<GameContext>.Instance.EventManager.Unsubscribe("OnTouchTabSelected", OnTouchTabSelected);
    }

    /// <summary>
    /// Shows these rows in the tab of the mode.
    /// </summary>
    internal void SetRows(EGameModeType tab, List<LeaderboardRowData> tabRows)
    {
        rows[tab] = tabRows;

        List<GameLeaderboardRow> widgets;
        if (!rowWidgets.TryGetValue(tab, out widgets))
        {
            widgets = new List<GameLeaderboardRow>();
            rowWidgets[tab] = widgets;
        }
        GameObject container = (tab == EGameModeType.Motion) ? motionTab : touchTab;
        for (int i = 0; i < tabRows.Count; i++)
        {
            if (i == widgets.Count)
            {
                GameObject go = new GameObject("Row" + (i + 1));
                go.transform.parent = container.transform;
                widgets.Add(go.AddComponent<GameLeaderboardRow>());
            }
            widgets[i].gameObject.SetActive(true);
            widgets[i].SetRankParameter(tabRows[i]);
        }
        for (int i = tabRows.Count; i < widgets.Count; i++)
        {
            widgets[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the tab of the mode and hides the other.
    /// </summary>
    internal void SelectTab(EGameModeType tab)
    {
        selectedTab = tab;
        motionTab.SetActive(tab == EGameModeType.Motion);
        touchTab.SetActive(tab == EGameModeType.Touch);
    }

    private void OnMotionTabSelected(BKEventParameter parameter)
    {
        SelectTab(EGameModeType.Motion);
    }

    private void OnTouchTabSelected(BKEventParameter parameter)
    {
        SelectTab(EGameModeType.Touch);
    }
}
