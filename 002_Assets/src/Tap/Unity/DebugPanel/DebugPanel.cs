/*
 * Panel that only holds a public list of DebugDisplay components.
 */
using System.Collections.Generic;
using UnityEngine;

class DebugPanel : BKPanel {

	public List<DebugDisplay> displays;
}
