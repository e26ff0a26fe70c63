using UnityEngine;

/// <summary>
/// Toggle implementation of the ATwoStateWidget.
/// </summary>
internal class BKToggle : ATwoStateWidget {

}
