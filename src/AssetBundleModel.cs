using System;

/// <summary>
/// An asset bundle the server lists for download: its name and version.
/// </summary>
[Serializable]
public class AssetBundleModel
{
	public string name;
	public int version;
}
