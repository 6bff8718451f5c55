using System;

/// <summary>
/// A downloadable resource that keeps what it loaded as its content, until Clear releases it.
/// </summary>
[Serializable]
public abstract class DownloadableResource<T> : DownloadableResource where T : class
{
	public T content { get; protected set; }

	public DownloadableResource(string path, int version) : base(path, version)
	{
	}

	public override void Clear()
	{
		if (content != null)
		{
			Clear(content);
			content = null;
		}
	}

	protected abstract void Clear(T content);
}
