/*
 * Describes one resource request that ResourceManager works through: the path, the version, an
 * optional cipher key, and whether lookup stops at the built-in Resources folder. It also holds
 * state that the manager writes: status, source, progress, holder and error text. The manager sets
 * Source and ResourceHolder and then calls Complete. Complete logs the outcome, hands the holder
 * to the optional callback, and only then marks the command COMPLETE, which is the state
 * CheckLoadStatus counts. LoadCommandEqualityComparer treats two commands as the same when their
 * path and version match.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LoadCommand
{
    // ロードに必要なリソース
    LoadStatus status;
    LoadSource source;
    string path;
    int version;
	/// <summary>
	/// Only the encryption-key constructor sets this. When it is null or empty, the downloaded
	/// bundle is used directly without the decryption step.
	/// </summary>
	string cipherKey;

    ResourceHolder resource_holder;
    float progress;

    // Complete時に呼ばれるデリゲート
    Action<ResourceHolder> oncomplete;
    /// <summary>
    /// Stays null on success. Any non-empty value makes Complete log a failure, even when a
    /// resource was obtained.
    /// </summary>
    public string errorMessage;
    private bool is_searchonlyresources;

    // ロードネーム
    public LoadCommand (string path, int version = 1, bool search_only_resource = false)
    {
        this.path = path;
        this.oncomplete = null;
        this.version = version;
        this.status = LoadStatus.WAIT;
        is_searchonlyresources = search_only_resource;
    }

    // ロードネームと終了時のデリゲート
    public LoadCommand (string path, Action<ResourceHolder> oncomplete, int version = 1, bool search_only_resource = false)
    {
        this.path = path;
        this.oncomplete = oncomplete;
        this.version = version;
        this.status = LoadStatus.WAIT;
        is_searchonlyresources = search_only_resource;
    }

	public LoadCommand (string path, string encryptionKey, int version = 1, bool search_only_resource = false)
	{
		this.path = path;
		this.oncomplete = null;
		this.version = version;
		this.cipherKey = encryptionKey;
		this.status = LoadStatus.WAIT;
		is_searchonlyresources = search_only_resource;
	}

    public void
    Complete()
    {
        // Success needs a holder with a non-null main asset and no error text. The two failure
        // branches differ only in how much holder detail they log, and the last branch is reached
        // only when the holder is non-null.
        if (resource_holder != null && resource_holder.Resource != null && string.IsNullOrEmpty(errorMessage) ) {
            Debug.Log("[LC] Complete Load Path : " + Path);
        } else if (resource_holder == null) {
            Debug.Log("[LC] Failed Load Path : " + Path.Color(Color.red) + " error -> " + errorMessage + "\nresource_holder != null : false");
        } else {
            Debug.Log("[LC] Failed Load Path : " + Path.Color(Color.red) + " error -> " + errorMessage + "\nresource_holder != null : " + (resource_holder != null) + "\nresource_holder.Resource != null : "+(resource_holder.Resource != null));
        }
        // The callback runs before Status is set, so inside the callback this command does not yet
        // read as COMPLETE.
        if (oncomplete != null) {
            oncomplete(resource_holder);
        }
        this.Status = LoadStatus.COMPLETE;
    }

    public LoadStatus Status {
        get { return status; }
        set { status = value; }
    }

    public LoadSource Source {
        get { return source; }
        set { source = value; }
    }

    public string Path {
        get { return path; }
    }

    public int Version {
        get { return version; }
    }
	public string CipherKey {
		get { return cipherKey; }
	}

    public ResourceHolder ResourceHolder {
        get { return resource_holder; }
        set { resource_holder = value; }
    }

    public float Progress {
        get { return progress; }
        set { progress = value; }
    }

    public enum LoadStatus
    {
        WAIT,
        DOWNLOADING,
        COMPLETE
    }

    public enum LoadSource
    {
        NONE,
        MEMORY,
        RESOURCES,
        FILE,
        SERVER
    }

    public bool SerchOnlyResource
    {
        get {return is_searchonlyresources;}
    }

	/// <summary>
	/// Builds the name of the companion text asset that stores the plain byte count by appending a
	/// fixed suffix to the path. For example, path "ui/icon" gives "ui/iconLength_android".
	/// </summary>
	public string GetBytesLengthAssetName()
	{
		string prefix = "android";
		return path + "Length_" + prefix;
	}
}

public class LoadCommandEqualityComparer : IEqualityComparer<LoadCommand>
{
    #region IEqualityComparer<LoadCommand> メンバ

    public bool Equals(LoadCommand x, LoadCommand y)
    {
        if (x == null) {
            return y == null;
        }
        if (y == null) {
            return false;
        }
        // Cipher key, callback and the Resources-only flag are ignored, so two commands for the
        // same path and version compare equal.
        return x.Path == y.Path && x.Version == y.Version;
    }

    public int GetHashCode(LoadCommand obj)
    {
        if (obj == null) {
            return 0;
        }
        // XOR of the path hash and the version keeps the hash consistent with Equals. A null path
        // adds 0, so a null path with version 3 hashes to 3.
        return (obj.Path == null ? 0 : obj.Path.GetHashCode()) ^ obj.Version;
    }

    #endregion
}
