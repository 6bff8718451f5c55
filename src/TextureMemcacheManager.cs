/*
 * Holds one TextureMemcache per path and is kept across scene loads. GetCache returns null on a
 * miss, and Create always makes a new cache, replacing any earlier one for that path.
 */
using System.Collections.Generic;

/// <summary>
/// The in-memory image caches of HTTPRequest2.LoadImage, by image path.
/// </summary>
public class TextureMemcacheManager : Singleton<TextureMemcacheManager>
{
	public Dictionary<string, TextureMemcache> Caches = new Dictionary<string, TextureMemcache>();

	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
	}

	public TextureMemcache GetCache(string path)
	{
		TextureMemcache cache;
		return Caches.TryGetValue(path, out cache) ? cache : null;
	}

	public TextureMemcache Create(string path)
	{
		TextureMemcache cache = new TextureMemcache();
		Caches[path] = cache;
		return cache;
	}
}
