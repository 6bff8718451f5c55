/*
 * Loads assets for LoadCommands one at a time, resolving each from the in-memory reference-counted
 * cache, the built-in Resources folder, a versioned file cache on disk, or the server. Load
 * enqueues commands and starts CheckLoadStatus, which polls every frame until the whole batch is
 * COMPLETE or a timeout passes. Update dequeues a command whenever none is in flight and either
 * completes it at once or starts an HTTP request whose callback runs LoadAssetBundle.
 * downloading_command is the single shared slot, and every exit path clears it so the next queued
 * command can start. Cache file versions are kept in PlayerPrefs under the asset path.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class ResourceManager : Singleton<ResourceManager>
{
	/// <summary>
	/// Value is in seconds. It is the per-command budget for a batch wait and also the timeout
	/// passed to the HTTP request.
	/// </summary>
	const float TIMEOUT_TIME = 30f;
    // 現在ダウンロード中のLoadCommand
    private LoadCommand downloading_command = null;

    // キャッシュファイルの書き込みに失敗したかいなか
    private bool disk_error_flag = false;

    [SerializeField]
    private DownloadingEventPublisher downloadingEventPublisher;

    [Serializable]
    public class ReferenceCountingAsset
    {
        UnityEngine.Object resource;
        AssetBundle asset_bundle;
        [SerializeField]
        int ref_count;
        int version;

        public ReferenceCountingAsset() { }

        public bool IsZeroRefCount()
        {
            return ref_count == 0;
        }

        public int Version {
            get {
                return version;
            }
            set {
                version = value;
            }
        }

        public void Retain()
        {
            ++ref_count;
        }

        public void Release()
        {
            // Going below zero only logs an error; the count stays negative.
            --ref_count;
            if (ref_count < 0)
            {
                Debug.LogError("Over Released : " + (resource != null ? resource.name : string.Empty));
            }
        }

        public void SetResource(AssetBundle assetbundle)
        {
            asset_bundle = assetbundle;
        }

        public void SetResource(UnityEngine.Object obj)
        {
            resource = obj;
        }

        public void Unload()
        {
            if (asset_bundle)
            {
                // Unload(false) frees the bundle's own data but keeps assets already loaded from
                // it alive.
                asset_bundle.Unload(false);
            }
        }

        public UnityEngine.Object GetMainAsset()
        {
            if (asset_bundle)
            {
                return asset_bundle.mainAsset;
            }
            else
            {
                return resource;
            }
        }

        public UnityEngine.Object GetAssetByName(string path)
        {
            if (asset_bundle)
            {
				// Checking Contains first means a missing name is logged and returns null instead
				// of being passed to Load.
				if (!asset_bundle.Contains(path))
				{
					Debug.Log("SubAsset Not Found : " + path);
					return null;
				}
                return asset_bundle.Load(path);
            }
            return null;
        }
        public UnityEngine.Object[] GetAssetByType(Type type)
        {
            if (asset_bundle)
            {
                return asset_bundle.LoadAll(type);
            }
            return null;
        }

        public bool Contains(string path)
        {
            if (asset_bundle == null)
            {
                return false;
            }
            return asset_bundle.Contains(path);
        }

        public UnityEngine.Object Load(string path)
        {
            if (asset_bundle == null)
            {
                return null;
            }
            return asset_bundle.Load(path);
        }

        public T Load<T>(string path) where T : UnityEngine.Object
        {
            if (asset_bundle == null)
            {
                return null;
            }
            return asset_bundle.Load(path, typeof(T)) as T;
        }
        public GameObject LoadGameObject(string path)
        {
            if (asset_bundle == null)
            {
                return null;
            }
            return asset_bundle.Load(path, typeof(GameObject)) as GameObject;
        }
    }

    // リソースマネージャが保持する参照カウンタリソース
    private Dictionary<string, ReferenceCountingAsset> cached_resource = new Dictionary<string, ReferenceCountingAsset>();
    // Queueの中をこのEnumが本来複数あってもいいがとりあえずは１つにしておく
    private Queue<LoadCommand> download_queue = new Queue<LoadCommand>();

    protected override void
    Initialize()
    {
        // Keeps the manager, its queue and its cache alive across scene loads.
        UnityEngine.GameObject.DontDestroyOnLoad(this.gameObject);
    } // Initialize ()

    // 指定したパスのリソースを返す
    public ResourceHolder
    GetResource(string path)
    {
        // On a cache hit it returns a new holder on the shared entry. Otherwise it tries Resources
        // and wraps the asset in a fresh counter that is not added to cached_resource, so Update
        // never purges it. Returns null when neither source has the path.
        if (!cached_resource.ContainsKey(path)) {
            UnityEngine.Object asset = Resources.Load(path);
            if (asset != null) {
                ResourceManager.ReferenceCountingAsset ref_asset = new ResourceManager.ReferenceCountingAsset();
                ref_asset.SetResource(asset);
                return new ResourceHolder(ref_asset);
            }
            return null;
        }
        return new ResourceHolder(this.cached_resource[path]);

    } // GetResource ()

	// ファイルキャッシュにあるかを見る
	public bool CheckFileExists(string path)
	{
		return System.IO.File.Exists(CreateCachePath(path));
	}

	// バージョン番号に変わりがないか判定してキャッシュが存在しているかを見る
	public bool CheckFileExists(string path, int version) {
		// True only when the cache file exists and the stored version is not older than the
		// requested one. A path with no stored version counts as current.
		return System.IO.File.Exists(CreateCachePath(path)) && !IsNewVersion(path, version);
	}

	public bool CheckMemoryCacheExists(string path)
	{
		return cached_resource.ContainsKey(path);
	}

	// キャッシュのバージョンが古いかを返す
	public bool IsNewVersion(string path, int version) {
		// Example: stored 2 and requested 3 gives true; stored 3 and requested 3 gives false; no
		// stored key gives false.
		return UnityEngine.PlayerPrefs.HasKey(path) && UnityEngine.PlayerPrefs.GetInt(path) < version;
	}

	// １つだけロードコマンドを発行する
    public YieldInstruction
		Load(LoadCommand command, Action<int> load_progress = null, Action<float> file_progress = null)
    {
        // No batch callback is passed, so a single command reports its result only through its own
        // callback.
        List<LoadCommand> cmdlist = new List<LoadCommand>();
        cmdlist.Add(command);
		return Load(cmdlist, null, load_progress, file_progress);
    } // Load()

    // Load Listに入ったLoadCommandを処理する
    public YieldInstruction
    Load(List<LoadCommand> commands, Action<Dictionary<string, ResourceHolder>> oncomplete = null, Action<int> load_progress = null,  Action<float> file_progress = null)
    {

        // Commands join the shared queue behind any earlier batches, so a batch may wait for
        // commands it does not own.
        foreach (LoadCommand command in commands) {
            download_queue.Enqueue(command);
        }

		// Returning the coroutine lets a caller yield on it until the batch finishes or times out.
		return StartCoroutine(CheckLoadStatus(commands, oncomplete, load_progress, file_progress));

    } // Load ()

	private IEnumerator
	CheckLoadStatus(List<LoadCommand> commands, Action<Dictionary<string, ResourceHolder>> oncomplete, Action<int> load_progress = null,  Action<float> file_progress = null)
	{
		// コマンドの発行が終わったままの検知
		float timer = 0f;
		// The deadline scales with batch size, e.g. 3 commands get 90 seconds. The timer advances
		// by each frame's delta time.
		float time_out_time = TIMEOUT_TIME * commands.Count;
		while(timer <= time_out_time)
		{
			// Recounted every frame. A command counts only once its Complete has set Status to
			// COMPLETE.
			int complete_num = commands.Where (c => { return c.Status == LoadCommand.LoadStatus.COMPLETE;}).Count();
			if(load_progress != null)
			{
				load_progress( complete_num );
			}

			downloadingEventPublisher.OnLoadProgressUpdated(complete_num, commands.Count);

			// File progress is reported only when the in-flight command belongs to this batch and
			// is a server download.
			int downloading_index = commands.IndexOf(downloading_command);
			if(downloading_index >= 0 && downloading_command != null && downloading_command.Source == LoadCommand.LoadSource.SERVER)
			{
				if(file_progress != null)
				{
					file_progress(downloading_command.Progress);
				}

				downloadingEventPublisher.OnFileProgressUpdated(downloading_command.Progress);
			}


			// コマンドが全て終了したか見る
			if(complete_num == commands.Count)
			{
				// 全て終了してendに引き渡す
				Dictionary<string, ResourceHolder> holder = new Dictionary<string, ResourceHolder>();
				// For duplicate paths the first command's holder is kept. A command that failed or
				// found nothing adds a null holder under its path.
				foreach(LoadCommand command in commands)
				{
					if(!holder.ContainsKey(command.Path))
					{
						holder.Add(command.Path, command.ResourceHolder);
					}
				}

				if(oncomplete != null)
				{
					oncomplete(holder);
				}

				yield break;
			}

			// The deadline advances by Time.deltaTime, the frame time scaled by Time.timeScale.
			timer += Time.deltaTime;
			yield return null;
		}

		// On timeout the callback receives null instead of a dictionary. Commands still queued or
		// in flight are not cancelled.
		if(oncomplete != null)
		{
			oncomplete (null);
		}

		yield break;
	}
    // downloadを制御
    private void
    Update()
    {
        // 状態遷移
        if (downloading_command == null) {
            // A command is dequeued only when the slot is empty, so commands resolve strictly one
            // at a time in queue order.
            if (this.download_queue.Count > 0) {
                downloading_command = this.download_queue.Dequeue();
                // なにもないとき
                if (downloading_command.Path == null) {
                    // A null path completes immediately with source NONE and no holder.
                    downloading_command.Source = LoadCommand.LoadSource.NONE;
                    downloading_command.Complete();
                    downloading_command = null;
                } else {
                    // 参照カウンタ内にあるか見る
                    ReferenceCountingAsset account_ref_asset = GetReferenceCountingAsset(downloading_command.Path);
                    if (account_ref_asset != null) {
                        // When the memory entry is older than requested, only the cache file is
                        // deleted; the in-memory asset is still served.
                        if (account_ref_asset.Version < downloading_command.Version) {
                            string file_name = CreateCachePath(downloading_command.Path);
                            if (System.IO.File.Exists(file_name))
                            {
                                System.IO.File.Delete(file_name);
                            }
                        }
                        downloading_command.Source = LoadCommand.LoadSource.MEMORY;
                        downloading_command.ResourceHolder = new ResourceHolder(account_ref_asset);
                        downloading_command.Complete();
                        downloading_command = null;
                    } else {
                        // An asset from Resources gets a fresh counter that is not stored in
                        // cached_resource.
                        UnityEngine.Object asset = Resources.Load(downloading_command.Path);
                        if (asset != null) {
                            downloading_command.Source = LoadCommand.LoadSource.RESOURCES;
                            ReferenceCountingAsset ref_asset = new ReferenceCountingAsset();
                            ref_asset.SetResource(asset);
                            downloading_command.ResourceHolder = new ResourceHolder(ref_asset);
                            downloading_command.Complete();
                            downloading_command = null;
                        } else {
                            // Resources-only commands stop here with source NONE and no holder,
                            // without touching disk or network.
                            if(downloading_command.SerchOnlyResource){
                                downloading_command.Source = LoadCommand.LoadSource.NONE;
                                downloading_command.Complete();
                                downloading_command = null;
                            }else{
                                // ローカル又はサーバから取得
                                string url = downloading_command.Path;
                                string file_name = CreateCachePath(url);
                                // A stale cache file is deleted first, so the existence check
                                // below falls through to the server branch.
                                if (IsNewVersion(downloading_command.Path, downloading_command.Version) && System.IO.File.Exists(file_name)) {
                                    System.IO.File.Delete(file_name);
                                }
                                if (System.IO.File.Exists(file_name)) {
                                    downloading_command.Source = LoadCommand.LoadSource.FILE;
                                    Debug.Log("[RM] Start Load from " + "Local File".Color(Color.green) + " : " + downloading_command.Path);
                                    url = "file://" + CreateCachePath(url);
                                } else {
                                    downloading_command.Source = LoadCommand.LoadSource.SERVER;
                                    Debug.Log("[RM] Start Load from " + "Server".Color(Color.yellow) + " : " + downloading_command.Path);
                                    url = HTTP.CreateAssetBundleURL(downloading_command.Path, downloading_command.Version);
                                }

								// The status stays DOWNLOADING until Complete runs in the HTTP
								// failure branch or in LoadAssetBundle.
								downloading_command.Status = LoadCommand.LoadStatus.DOWNLOADING;
								// URLリクエストを送る
								List<string> urlList = new List<string>();
								urlList.Add(url);
								HTTP.RequestAssetBundles2(urlList, (int index) => {
								}, (float progress) => {
									// Written into the shared slot, where CheckLoadStatus reads it
									// each frame.
									downloading_command.Progress = progress;
								}, (List<WWW> wwwList, ErrorCode error_code) =>
								{
									// A non-OK error code, or a null or empty response list,
									// completes the command with the error text and clears the
									// slot.
									if (error_code != ErrorCode.HttpError_Ok || wwwList == null || wwwList.Count <= 0)
									{
										downloading_command.errorMessage = error_code.ToString();
										downloading_command.Complete();
										downloading_command.Status = LoadCommand.LoadStatus.COMPLETE;
										downloading_command = null;
										return;
									}
									// The slot stays set, because LoadAssetBundle reads
									// downloading_command throughout and clears it when it
									// finishes.
									StartCoroutine("LoadAssetBundle", wwwList[0]);
								}, TIMEOUT_TIME);
							}

                        }
                    }
                }
            }
        }
        // 参照がゼロになってるものを削除
        List<string> zeroref = new List<string>();
        // Keys are collected first and removed afterwards, because a Dictionary cannot be modified
        // while it is being enumerated. This sweep runs every frame.
        foreach (var it in cached_resource) {
            if (it.Value.IsZeroRefCount()) {
                zeroref.Add(it.Key);
            }
        }

        foreach (string it in zeroref) {
            cached_resource[it].Unload();
            cached_resource.Remove(it);
        }

    } // Update ()

    private void
    _CreateDirectory(string dirPath)
    {
        // Recursion stops at the first existing ancestor, and parents are created before children.
        // For example, with "a" present, "a/b/c" creates "a/b" and then "a/b/c". A missing path
        // that contains no "/" makes Remove(-1) throw.
        if (System.IO.Directory.Exists(dirPath)) {
            return;
        }
        string parentDirectoryPath = dirPath.Remove(dirPath.LastIndexOf("/"));
        _CreateDirectory(parentDirectoryPath);
        System.IO.Directory.CreateDirectory(dirPath);

    } // _CreateDirectory ()

    // WWWからAssetBundleを取得
    IEnumerator
    LoadAssetBundle(WWW www)
    {
        // 終了したら新しいリソースを作る
        ReferenceCountingAsset new_ref_asset = new ReferenceCountingAsset();
        // The version is recorded so a later memory hit can compare it with the requested version.
        new_ref_asset.Version = downloading_command.Version;

        if( string.IsNullOrEmpty(downloading_command.CipherKey) )
        {
            new_ref_asset.SetResource(www.assetBundle);
        }
        else
        {
            byte[] bytes = null;
            try
            {
                // The main asset holds the encrypted payload and the companion asset holds the
                // plain length as text. The decrypted buffer is cut to that length, so a length of
                // 1000 copies the first 1000 bytes.
                var textAsset = www.assetBundle.mainAsset as TextAsset;
                var bytesLengthAsset = www.assetBundle.Load(downloading_command.GetBytesLengthAssetName()) as TextAsset;
                // Unloaded with false after both text assets are taken out, so those assets stay
                // usable for the steps below.
                www.assetBundle.Unload(false);
                Debug.Log(downloading_command.GetBytesLengthAssetName() + " bytes length" + int.Parse(bytesLengthAsset.text));
                byte[] keyazuStrings = AES.Decrypt(textAsset.bytes, downloading_command.CipherKey);
                int len = int.Parse(bytesLengthAsset.text);
                bytes = new byte[len];
                Array.Copy(keyazuStrings, bytes, len);
            }
            catch (Exception ex)
            {
                // Any failure while reading, decrypting or parsing completes the command with the
                // exception message and no holder. Nothing is cached in that case.
                Debug.LogError("[ResourceManager] failed to read a downloaded asset. : " + www.url + " error:" + ex);
                www.Dispose();
                downloading_command.errorMessage = ex.Message;
                downloading_command.Complete();
                downloading_command = null;
                yield break;
            }
            // Builds a new bundle from the plain bytes and waits for the request to finish before
            // storing it.
            var request = AssetBundle.CreateFromMemory(bytes);
            yield return request;
            new_ref_asset.SetResource(request.assetBundle);
        }
        // Only now does the entry enter the memory cache; its count stays zero until the holder
        // below retains it.
        cached_resource.Add(downloading_command.Path, new_ref_asset);

        // キャッシュにしまう
        try {
			// Loads that came from the local file skip the write, because the file is already in
			// place.
			if (!www.url.StartsWith("file://") ) {          // すでにキャッシュファイルにあるものはファイルを書かない

	            string directory = GetCacheDirectory();
	            if (!System.IO.Directory.Exists(directory)) {
	                System.IO.Directory.CreateDirectory(directory);
	            }
				// The bytes are written under a unique temporary name and then moved to the final
				// name, so a partially written file is never at the cache path.
				string cacheFilePath = System.Convert.ToString(Time.time * 1000) + "_" + UnityEngine.Random.Range(0, 1000) + "_" + UnityEngine.Random.Range(0, 1000);
	    		var cachefileName = 	CreateCachePath(cacheFilePath);
				var file_name = CreateCachePath(downloading_command.Path);
				if (downloading_command.Path.IndexOf("/")>=0) {
	                _CreateDirectory(file_name.Remove(file_name.LastIndexOf("/")));
	            }
	            // Stores the downloaded bytes as received, so an encrypted download is cached
	            // still encrypted and decrypted again on the next load.
	            System.IO.File.WriteAllBytes(cachefileName, www.bytes);
	        	System.IO.File.Move(cachefileName, file_name);
	            // The version is saved only after the file is in place, so IsNewVersion matches
	            // what is on disk.
	            UnityEngine.PlayerPrefs.SetInt(downloading_command.Path, downloading_command.Version);
	            UnityEngine.PlayerPrefs.Save();
			}
        }
        catch (Exception ex){
            Debug.LogError("[ResourceManager] failed to write a downloaded asset to file cache. : " + www.url + " error:" + ex);
            // A cache write failure does not fail the load: the finally block still completes the
            // command with the in-memory asset.
            disk_error_flag = true;
        }
        finally {
            www.Dispose();
            // This holder takes the first reference, bringing the new entry's count to one.
            downloading_command.ResourceHolder = new ResourceHolder(new_ref_asset);
            downloading_command.Complete();
            downloading_command = null;
        }

        yield break;

    } // LoadAssetBundle ()

    private ReferenceCountingAsset
    GetReferenceCountingAsset(string path)
    {
        if (!cached_resource.ContainsKey(path)) {
            return null;
        }
        return this.cached_resource[path];

    } // GetReferenceCountingAsset ()



    private string
    GetCacheDirectory()
    {
        // Every cache file lives under an "assets" folder inside ImageCache.CACHE_PATH, and names
        // may contain "/" subfolders.
        return System.IO.Path.Combine(ImageCache.CACHE_PATH, "assets");

    } // GetCacheDirectory ()

    private string
    CreateCachePath(string name)
    {
        return System.IO.Path.Combine(GetCacheDirectory(), name);

    } // CreateCachePath ()

	public void RegisterReceiver(IDownloadingEventReceiver receiver)
	{
		downloadingEventPublisher.RegisterReceiver(receiver);
	}

	public void UnregisterReceiver(IDownloadingEventReceiver receiver)
	{
		downloadingEventPublisher.UnregisterReceiver(receiver);
	}

    public bool DiskError
    {
        get { return disk_error_flag; }
        set { disk_error_flag = value; }
    }

}
