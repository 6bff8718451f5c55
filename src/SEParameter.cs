/*
 * Base for sound parameter assets: GetClip resolves a clip name under RESOURCE_BASE_PATH through
 * Resources, logging and returning null when the name is empty or nothing loads.
 */
using UnityEngine;

public class SEParameter : ScriptableObject
{
	public virtual string ROOT_PATH { get { return "Assets/Brarovik/Resources/" + RESOURCE_BASE_PATH; } }
	public virtual string RESOURCE_BASE_PATH { get { return "SE";} }

	protected void _Cache(string path)
	{
		AudioClip new_clip = (AudioClip)Resources.Load(path);
		// Dictionary.Add throws if this path is already in the shared cache.
		Sounds.ClipDict.Add(path, new_clip);
	}

	public virtual AudioClip GetClip( string path )
	{
		if (string.IsNullOrEmpty(path))
		{
			Debug.LogWarning("AudioClip path is null");
			return null;
		}
		
		string newPath = AssetPathUtils.CombinePaths(new[] { RESOURCE_BASE_PATH, path });

		AudioClip clip = Resources.Load(newPath) as AudioClip;

		if (clip == null)
		{
			Debug.LogError( "Audioclip is not found. path : " + newPath );
			return null;
		}

		return clip;
	}
}
