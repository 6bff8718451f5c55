using System.Linq;

/// <summary>
/// Asset paths, which always use "/" whatever the platform.
/// </summary>
public static class AssetPathUtils
{
	/// <summary>
	/// Joins the parts with single slashes, e.g. "SE/" and "/hit" give "SE/hit"; empty parts are
	/// skipped.
	/// </summary>
	public static string CombinePaths(string[] parts)
	{
		var present = parts.Where(p => !string.IsNullOrEmpty(p)).ToArray();
		return string.Join("/", present.Select((p, i) =>
			(i > 0 ? p.TrimStart('/') : p).TrimEnd('/')).ToArray());
	}
}
