using System;

/// <summary>
/// The platforms a link can be meant for.
/// </summary>
enum LinkPlatform
{
	/// <summary>
	/// Default value, and the fallback when no link targets the current platform.
	/// </summary>
	Any,
	Apple,
	Android,
	WindowsPhone,
}

/// <summary>
/// A URL for a platform (Any for every platform without its own link).
/// </summary>
[Serializable]
class Link
{
	public LinkPlatform platform = LinkPlatform.Any;
	public string URL = string.Empty;
}
