/*
 * Fetches a ResourceHolder through the ResourceManager as a one-command load, and keeps the result
 * only when it holds a non-null Resource. Clear disposes the held holder.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AssetBundleResource : DownloadableResource<ResourceHolder>
{
	public AssetBundleResource(string path, int version) : base(path, version)
	{
	}

	protected override void Load(string path, int version)
	{
		isLoading = true;
		var command = new LoadCommand(path, resource =>
			{
				if (resource != null && resource.Resource != null)
				{
					content = resource;
				}
				// The flag is reset even when the result is discarded, so a failed load does not
				// leave isLoading set.
				isLoading = false;
			}, version);

		Singleton<ResourceManager>.I.Load(new List<LoadCommand>() { command }, resources => { });
	}

	protected override void Clear(ResourceHolder content)
	{
		content.Dispose();
	}
}
