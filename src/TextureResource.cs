/*
 * Downloads a texture over HTTP, optionally under a directory prefix. Each failure decrements a
 * retry budget that shouldLoad checks.
 */
using UnityEngine;

[System.Serializable]
public class TextureResource : DownloadableResource<Texture2D>
{
	public override bool shouldLoad { get { return base.shouldLoad && retry != 0; } }

	private string directory;

	/// <summary>
	/// A value of -1 never reaches zero when decremented, so loading stays allowed. A positive
	/// limit counts down: with a limit of 2, shouldLoad turns false after two failures.
	/// </summary>
	private int retry = -1;

	public TextureResource(string path, int version) : base(path, version)
	{
	}

	public void SetRetryLimit(int limit)
	{
		this.retry = limit;
	}

	public TextureResource SetDirectory(string directory)
	{
		this.directory = directory;
		return this;
	}

	protected override void Load(string path, int version)
	{
		var fullPath = string.IsNullOrEmpty(directory) ? path : System.IO.Path.Combine(directory, path);
		isLoading = true;
		Singleton<HTTPRequest2>.I.LoadImage(fullPath, version,
			(tex, loadPath) =>
			{
				content = tex;
				isLoading = false;
			},
			www =>
			{
				retry--;
				isLoading = false;
			});
	}

	protected override void Clear(Texture2D content)
	{
		Object.Destroy(content);
	}
}
