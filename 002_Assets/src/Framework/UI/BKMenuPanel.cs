/// <summary>
/// A panel of the menu.
/// </summary>
class BKMenuPanel : BKPanel
{
}
