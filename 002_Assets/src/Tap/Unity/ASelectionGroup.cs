/*
 * Base for a group of SelectableWidget components. On Awake, unless autoInit is off, each widget
 * gets a back-reference to this group and its position in the list. Subclasses supply
 * ApplySelection, Select and Deselect, keyed by that index.
 */
using System.Collections.Generic;
using UnityEngine;

abstract class ASelectionGroup : MonoBehaviour {

	#region Editor members
	public List<SelectableWidget> widgets;
    public bool autoInit = true;
	#endregion

	#region Public methods
	abstract internal void ApplySelection(int a_index);
	#endregion

	#region ASelectionGroup methods to implement
	abstract protected void Select(int a_index);
	abstract protected void Deselect(int a_index);
	#endregion

	#region ASelectionGroup methods to override
    virtual protected void Awake() {
		if (autoInit) InitializeWidgets();
	}

	/// <summary>
	/// A null list is skipped. The index is the list position, so reordering widgets changes their
	/// indexes.
	/// </summary>
	virtual internal void InitializeWidgets () {
		if (widgets != null) {
			for (int i = 0; i < widgets.Count; ++i) {
				widgets[i].selectionGroup = this;
				widgets[i].widgetIndex = i;
			}
		}
	}
	#endregion
}
