using UnityEngine;

/// <summary>
/// The paged tutorial of the menu (panel "MenuTutorialPanel"); "NextStep" and "PreviousStep" turn its pages,
/// "CloseTuto" closes it.
/// </summary>
class MenuTutoPanel : BKPanel
{
    [Tooltip("Number of pages of the tutorial.")]
    public int pageCount = 3;
    [Tooltip("Shows which page is shown.")]
    public UILabel pageLabel;

    int m_pageIndex;

    /// <summary>
    /// Shows the panel at its first page.
    /// </summary>
    internal override void ShowPanel()
    {
        m_pageIndex = 0;
        ShowPage();
        base.ShowPanel();
    }

    internal void ShowNextPage()
    {
        if (m_pageIndex < pageCount - 1)
        {
            m_pageIndex++;
        }
        ShowPage();
    }

    internal void ShowPreviousPage()
    {
        if (m_pageIndex > 0)
        {
            m_pageIndex--;
        }
        ShowPage();
    }

    void ShowPage()
    {
        pageLabel.text = (m_pageIndex + 1).ToString() + " / " + pageCount.ToString();
    }
}
