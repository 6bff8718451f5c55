using System;

/// <summary>
/// One asset bundle of the server's download list: its name (path) and version.
/// </summary>
[Serializable]
public class AssetBundleModel
{
	public string name;
	public int version;
}
