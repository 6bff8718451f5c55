/*
 * Deletes on-disk caches (the image cache directory, the shader caches, and named entries under
 * the temporary cache path) and tracks when the contents-download prompt was last shown.
 * DeleteCache clears the image cache and the shader caches, then resets the prompt timer so the
 * next CheckNeedShowContentsDownload returns true. Deletion errors are logged and not rethrown.
 */
using System;

using System.IO;

using UnityEngine;


/// <summary>
/// cache access point
/// </summary>
// キャッシュのアクセスポイント
public static class Cache {

	private static DateTime _lastContentsDownloadShown = DateTime.MinValue;
	/// <summary>
	/// CheckNeedShowContentsDownload returns true once more than this much time has passed since
	/// OnContentsDownloadShown; the MinValue start value makes the first check true.
	/// </summary>
	private static readonly TimeSpan ContentsDownloadInterval = new TimeSpan(3, 0, 0); // 3h

	public static string DeleteCache() {
		DeleteCacheDirectory();
		DeleteShaderCache();
		_lastContentsDownloadShown = DateTime.MinValue;
		return null;
	}

	private static void DeleteCacheDirectory() {
		try {
			// Rename-then-delete runs first; if it throws, the per-entry recursive delete runs
			// instead.
			DeleteCacheDirectory1();
		} catch (Exception e) {
			Debug.LogError(e.ToString());
			try {
				DeleteCacheDirectory2();
			} catch (Exception e2) {
				Debug.LogError(e2.ToString());
			}
		}
	}
	
	private static void DeleteCacheDirectory1() {
		string fullPath = ImageCache.CACHE_PATH;
		if (Directory.Exists(fullPath)) {
			string renamedPath = GenerateTemporaryPathToBeDeleted();
			// Moving the directory aside first frees the cache path before the recursive delete
			// runs.
			Directory.Move(fullPath, renamedPath);
			Directory.Delete(renamedPath, true);
		}
	}

	//	1ミリ秒程度の精度で生成
	//	乱数を足して重複を避ける
	private static string GenerateTemporaryPathToBeDeleted() {
		// Produces a name like "12345_17_803": the milliseconds since startup plus two random
		// numbers in 0..999.
		string name = (Time.time * 1000f).ToString() + "_" + UnityEngine.Random.Range(0, 1000) + "_" + UnityEngine.Random.Range(0, 1000);
		return Path.Combine(Application.persistentDataPath, name);
	}

	//	同期の再帰削除
	private static void DeleteCacheDirectory2() {
		string fullPath = ImageCache.CACHE_PATH;
		if (Directory.Exists(fullPath)) {
			TryDeleteRecursively(fullPath);
		}
	}

	public static void DeleteShaderCache() {
		string fullPath = Application.persistentDataPath + "/shader";
		if (Directory.Exists(fullPath)) {
			TryDeleteRecursively(fullPath);
		}
		fullPath = Application.temporaryCachePath + "/UnityShaderCache";
		if (Directory.Exists(fullPath)) {
			TryDeleteRecursively(fullPath);
		}
		Shader.WarmupAllShaders();
	}

	public static void DeleteCacheDirectory(String name) {
		String fullPath = Application.temporaryCachePath + "/" + name;
		if(Directory.Exists(fullPath)){
			TryDeleteRecursively(fullPath);
		}
	}

	public static void DeleteCacheFile(String name) {
		String fullPath = Application.temporaryCachePath + "/" + name;
		if(File.Exists(fullPath)){
			File.Delete(fullPath);
		}
	}

	public static void OnContentsDownloadShown() {
		_lastContentsDownloadShown = DateTime.Now;
	}
	
	public static bool CheckNeedShowContentsDownload() {
		var delta = DateTime.Now - _lastContentsDownloadShown;
		return delta.TotalSeconds > ContentsDownloadInterval.TotalSeconds;
	}
	
	private static void TryDeleteRecursively(string path) {
		string[] files = Directory.GetFiles(path);
		string[] directories = Directory.GetDirectories(path);
		//	ファイル削除
		foreach (string file in files) {
			try {
			File.Delete(file);
			} catch(Exception e) {
				Debug.LogError(e.Message);
			}
		}
		//	サブディレクトリ探索
		foreach (string directory in directories) {
			TryDeleteRecursively(directory);
		}
		//	自分を削除
		try {
		// This delete is not recursive, so it fails, and the failure is only logged, if any file
		// or folder below could not be removed.
		Directory.Delete(path, false);
		} catch(Exception e) {
			Debug.LogError(e.Message);
		}
	}

}
