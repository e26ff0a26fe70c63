using UnityEngine;

/// <summary>
/// A selection group where exactly one widget is selected at a time (tabs).
/// </summary>
class SingleSelectionGroup : ASelectionGroup
{
    int m_selectedIndex = -1;

    /// <summary>
    /// The index of the selected widget, -1 when none is.
    /// </summary>
    internal int SelectedIndex
    {
        get { return m_selectedIndex; }
    }

    /// <summary>
    /// The group starts on the widget shown selected by default.
    /// </summary>
    internal override void InitializeWidgets()
    {
        base.InitializeWidgets();
        m_selectedIndex = widgets != null ? widgets.FindIndex(widget => widget.defaultState) : -1;
    }

    internal override void ApplySelection(int a_index)
    {
        if (widgets == null || a_index < 0 || a_index >= widgets.Count)
        {
            return;
        }

        for (int i = 0; i < widgets.Count; ++i)
        {
            if (i != a_index)
            {
                Deselect(i);
            }
        }

        Select(a_index);
        m_selectedIndex = a_index;
    }

    /// <summary>
    /// Selects the widget at a_index and deselects the others.
    /// </summary>
    internal void OnSelectionChange(int a_index)
    {
        ApplySelection(a_index);
    }

    protected override void Select(int a_index)
    {
        widgets[a_index].IsSelected = true;
    }

    protected override void Deselect(int a_index)
    {
        widgets[a_index].IsSelected = false;
    }
}
