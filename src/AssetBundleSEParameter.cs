using UnityEngine;

/// <summary>
/// Sound effects of one character, kept in a downloadable bundle under SE/ named after the
/// character. The bundle must be loaded through ResourceManager before a clip is asked for.
/// </summary>
public abstract class AssetBundleSEParameter : SEParameter
{
	public abstract string CHARA_NAME { get; }

	public string ASSETBUNDLE_URL
	{
		get { return AssetPathUtils.CombinePaths(new[] { RESOURCE_BASE_PATH, CHARA_NAME }); }
	}

	public override AudioClip GetClip(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}

		// Cached under bundle and name, as VoiceParameter does, so one name in two bundles stays
		// apart.
		string key = AssetPathUtils.CombinePaths(new[] { ASSETBUNDLE_URL, path });
		AudioClip clip;
		if (Sounds.ClipDict.TryGetValue(key, out clip))
		{
			return clip;
		}

		var holder = Singleton<ResourceManager>.I.GetResource(ASSETBUNDLE_URL);
		if (holder == null || !holder.Contains(path))
		{
			Debug.LogError(ASSETBUNDLE_URL + " does not contain : " + path);
			return null;
		}

		clip = holder.Load(path) as AudioClip;
		if (clip != null)
		{
			Sounds.ClipDict.Add(key, clip);
		}
		return clip;
	}
}
