/*
 * Stores the serialized path and version of an asset that is loaded from outside the build, and
 * tracks whether a load is under way. The public Load passes the stored pair to the subclass's
 * Load(path, version).
 */
using System;
using UnityEngine;

[Serializable]
public abstract class DownloadableResource
{
	[SerializeField]
	private string path;
	[SerializeField]
	private int version;

	public string resourcePath { get { return path; } }

	/// <summary>
	/// A null or empty path marks the resource as unset, so isValid and shouldLoad both report
	/// false.
	/// </summary>
	public virtual bool isValid { get { return !string.IsNullOrEmpty(path); } }

	public virtual bool shouldLoad { get { return !string.IsNullOrEmpty(path); } }

	public bool isLoading { get; protected set; }

	public DownloadableResource(string path, int version)
	{
		this.path = path;
		this.version = version;
	}

	public void Load()
	{
		Load(path, version);
	}

	protected abstract void Load(string path, int version);

	public abstract void Clear();

	public override string ToString()
	{
		return string.Format("{0},{1}", path, version);
	}
}
