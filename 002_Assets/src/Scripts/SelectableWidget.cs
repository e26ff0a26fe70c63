using UnityEngine;

/// <summary>
/// A two-state widget of a selection group (a tab): clicking it selects it in its group, then sends its event.
/// </summary>
internal class SelectableWidget : ATwoStateWidget
{
    internal ASelectionGroup selectionGroup;
    internal int widgetIndex;

    protected override void OnClick()
    {
        if (selectionGroup != null)
        {
            selectionGroup.ApplySelection(widgetIndex);
        }

        base.OnClick();
    }
}
