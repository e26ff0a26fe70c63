// Stand-in for the Unity editor (UnityEditor): nothing of the editor runs here. The namespace only has to exist
// because a game file imports it (TweenUtility: `using UnityEditor;`).
namespace UnityEditor
{
    // A namespace exists only with a type in it; this one is never used.
    internal static class EditorPlaceholder
    {
    }
}
