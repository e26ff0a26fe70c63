namespace Core
{
    /// <summary>
    /// Internet reachability as the game sees it: reachable unless the host or a test says otherwise.
    /// </summary>
    internal class NetworkInfo
    {
        internal bool HasNetwork { get; set; } = true;
    }
}
