using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloaded images kept on disk, one file per URL under CACHE_PATH, so a later load reads the
/// file instead of the network.
/// </summary>
public static class ImageCache
{
	public static string CACHE_PATH
	{
		get { return Path.Combine(Application.persistentDataPath, "cache"); }
	}

	private static string URLToPath(string url)
	{
		return Path.Combine(CACHE_PATH, Uri.EscapeDataString(url));
	}

	public static bool URLisCached(string url)
	{
		return File.Exists(URLToPath(url));
	}

	public static string URLToFileUrl(string url)
	{
		return "file://" + URLToPath(url);
	}

	public static void writeCache(string url, byte[] bytes, Action onWritten = null)
	{
		Directory.CreateDirectory(CACHE_PATH);
		File.WriteAllBytes(URLToPath(url), bytes);
		if (onWritten != null) onWritten();
	}
}
