using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Loads a stage object's downloadable parts together; the coroutine ends when all have loaded.
/// </summary>
public static class CharacterResourceLoader
{
	public static Coroutine Load(IEnumerable<DownloadableResource> resources)
	{
		var toLoad = resources.Where(r => r != null && r.shouldLoad).ToArray();
		foreach (var r in toLoad)
		{
			r.Load();
		}
		return Singleton<ResourceManager>.I.StartCoroutine(WaitLoaded(toLoad));
	}

	private static IEnumerator WaitLoaded(DownloadableResource[] resources)
	{
		while (resources.Any(r => r.isLoading))
		{
			yield return null;
		}
	}
}
