/*
 * Builds request, asset-bundle and image URLs from a host chosen by HttpHostType, and starts
 * HTTPRequest coroutines on this component. Single requests go into RequestList, where a
 * CheckNodeStatus coroutine drops each one once its Status turns SUCCEEDED. Batched asset
 * downloads go into MultiRequestList and MultiRequestCoroutines. CheckMultiRequestStatus polls
 * those lists every frame to report progress, collect finished WWW objects and stop the whole
 * batch on the first ERROR. HostName and AssetHostName take their values from the host lists only
 * when Initialize runs. Static helpers also parse query strings and build POST parameter tables.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HTTP : Singleton<HTTP> {
	/// <summary>
	/// Retry count given to each download in a batch: with 0 each URL gets one attempt, and with n
	/// it gets up to n + 1.
	/// </summary>
	public int TryCount;
	/// <summary>
	/// Copied into every request made by Request and RequestJson; the stall limit those calls
	/// enforce is the separate 15-second argument they pass.
	/// </summary>
	public float TimeOut = 5f;
	[SerializeField]
	private HTTP_HOST m_HttpHostType; // 開発者が変更
    public HTTP_HOST HttpHostType {
        get{ return m_HttpHostType; }
        set{ m_HttpHostType = value; }
    }

	/// <summary>
	/// The API host of the LOCAL rows ("127.0.0.1:port"), from the GAME_API_HOST setting.
	/// </summary>
	public static string LocalHost { get { return Environment.GetEnvironmentVariable("GAME_API_HOST") ?? string.Empty; } }

	//Android sage
	private string[] m_HostList = new string[]{
		LocalHost,							// 端末ローカル
		"",									// ietestでの開発時に外部から使用
		"",									// NodeServerLocal
		"",									// NodeServerStoging
		"a.jp-game.example",				// NodeServerVerify
		"",									// AppStorePrePro
		"",									// mPerformance
		"",									// プロジェクト内での作業時に外部から使用
		"a.us-game.example",				// US
	};
	/// <summary>
	/// Read by CreateURL, CreateNonAjaxURL and GetHost on every call, so changing it after
	/// Initialize redirects every later request.
	/// </summary>
	public string HostName = string.Empty;

	/// <summary>
	/// Parallel to m_HostList: the same index picks the asset host, so an entry added to one list
	/// needs a matching entry at the same position in the other.
	/// </summary>
	private string[] m_AssetHostList = new string[]{
		LocalHost,							// 端末ローカル
		"",									// ietestでの開発時に外部から使用
		"",									// NodeServerLocal
		"",									// NodeServerStoging
		"",									// NodeServerVerify
		"",									// AppStorePrePro
		"",									// mPerformance
		"",									// プロジェクト内での作業時に外部から使用
		"i.us-game.example",				// US
	};

	/// <summary>
	/// Inserted between host and API name by CreateURL only; CreateNonAjaxURL leaves it out.
	/// </summary>
	public string Prefix = string.Empty;
	public string AssetHostName = string.Empty;
	/// <summary>
	/// Path segment after the asset host in bundle URLs (through AssetBundleBasePath); image URLs
	/// do not use it.
	/// </summary>
	public string AssetPrefix = "/assets";

	/// <summary>
	/// Single requests in flight; CheckNodeStatus removes only SUCCEEDED entries, so requests that
	/// end in ERROR or TIMED_OUT stay listed.
	/// </summary>
	List<HTTPRequest> RequestList = new List<HTTPRequest>();
	/// <summary>
	/// Shared by every call of RequestAssetBundles2: a batch started before the previous one ends
	/// joins the same lists, and both watchers poll them.
	/// </summary>
	List<HTTPRequest> MultiRequestList = new List<HTTPRequest>();
	/// <summary>
	/// Kept so CheckMultiRequestStatus can stop every download of the batch when one of them fails.
	/// </summary>
	List<Coroutine> MultiRequestCoroutines = new List<Coroutine>();

	public static readonly string HTTP_LOCALE_TYPE_KEY = "httplocale";

	//--------------------------------------------------
	// Asset取得先を 設定。→ AssetBundle へ と切り替え振り分けし別のフォルダに保存。
	//--------------------------------------------------
	Dictionary<string, string> m_RoutingRules = new Dictionary<string, string>()
	{
		{ "^w_", "weapon" },
		{ "^b_", "body" },
		{ "^h_", "head" },
		{ "^ac_", "accessory" },
		{ "^i_", "item" },
		{ @"^[wsm]\d+_\d+\.\d+_ParameterIndex$", "parameterIndex" },
		{ "^TalkEvent", "talkevent" },
		{ "^BGM", "sound/bgm" },
		{ "^map_", "map" },
		{ "^re_", "recipe" },
		{ "^monster_", "monster" },
		{ "^voice_", "sound/voice" },
		{ "^resp", "resistance" },
		{ "^se_", "sound/se" },
		{ "^ExtraPhase", "exphase" },
		{ "^wall_", "wall" },
		{ "^sh_", "shop" },
		{ "^tuto_", "tutoevnet" },
	};

	/// <summary>
	/// Keeps the object across scene loads, resolves both hosts from HttpHostType, and pushes
	/// TimeOut through SetTimeOut.
	/// </summary>
	protected override void Initialize()
	{
		DontDestroyOnLoad(gameObject);
		// HttpHostType's integer value indexes both nine-entry host lists, so a value above 8 or
		// below 0 throws IndexOutOfRangeException here.
		HostName 		= m_HostList[(int)HttpHostType];
		AssetHostName 	= m_AssetHostList[(int)HttpHostType];
        SetTimeOut(TimeOut);
	}

    /// <summary>
    /// Affects only requests created afterwards, since m_Request and m_RequestJson copy the value
    /// into each new HTTPRequest.
    /// </summary>
    public static void SetTimeOut(float timeout) {
		GetInstance().TimeOut = timeout;
	}

	/// <summary>
	/// Starts the request with 10 retries (up to 11 attempts), a 15-second stall limit and only the
	/// raw-bytes callback. It then registers the request and starts a fresh CheckNodeStatus, so
	/// every call adds another watcher over the same RequestList.
	/// </summary>
	void m_Request(string URL, object postData, WWWProgressChanged wwwProgressChanged, WWWResponce wwwResponce, WWWFailed wwwFailed)
	{
        HTTPRequest request = new HTTPRequest();
		request.SetTimeOut(GetInstance().TimeOut);
		StartCoroutine(request.Request<object>(
				// url
				URL, 
				10,
				postData,
				// event
				wwwProgressChanged, 
				wwwResponce, 
				null, 
				wwwFailed, 
				15f));
		RequestList.Add(request);
		StartCoroutine(CheckNodeStatus());
    }
	
	/// <summary>
	/// postData may be null, a Hashtable, or any object whose public fields become form fields (see
	/// HTTPRequest.CreateRequestFormData).
	/// </summary>
	public static void Request(string URL, object postData, WWWProgressChanged wwwProgressChanged, WWWResponce wwwResponce, WWWFailed wwwFailed)
	{
		GetInstance().m_Request(URL, postData, wwwProgressChanged, wwwResponce, wwwFailed);
	}

	/// <summary>
	/// Same flow as m_Request, but apiName becomes a full URL through CreateURL, and only the JSON
	/// slot is filled, so the body reaches the caller as a T.
	/// </summary>
	void m_RequestJson<T>(string apiName, bool isSecure, object postData, WWWProgressChanged wwwProgressChanged, WWWJSONResponce<T> wwwJSONResponce, WWWFailed wwwFailed)
        where T: new()
    {
        HTTPRequest request = new HTTPRequest();
        string tmpURL = CreateURL(isSecure, apiName);
        request.SetTimeOut(GetInstance().TimeOut);
        StartCoroutine(request.Request<T>(
                // url
                tmpURL,
                10,
                postData,
                // event
                wwwProgressChanged, 
                null, 
                wwwJSONResponce, 
                wwwFailed, 
                15f));

		RequestList.Add(request);
		StartCoroutine(CheckNodeStatus());
    }
    
    /// <summary>
    /// Although named URL, the first argument goes to CreateURL, so it may be an API path or an
    /// address starting with file: or http:.
    /// </summary>
    public static void RequestJson<T>(string URL, bool isSecure, object postData, WWWProgressChanged wwwProgressChanged, WWWJSONResponce<T> wwwJSONResponce, WWWFailed wwwFailed)
        where T: new()
    {
        GetInstance().m_RequestJson<T>(URL, isSecure, postData, wwwProgressChanged, wwwJSONResponce, wwwFailed);
    }

	/// <summary>
	/// Starts one download per URL at once, each with TryCount retries, no POST data and no
	/// callbacks. Both the request and its coroutine are kept so the batch can be stopped, and a
	/// single CheckMultiRequestStatus reports on all of them.
	/// </summary>
	void m_RequestAssetBundles(List<string> URLList, WWWRequestIndexChanged wwwRequestIndexChanged, WWWMultiRequestProgress wwwMultiRequestProgress, WWWAllRequestCompleted wwwAllRequestCompleted, float time_out_time)
	{
		foreach(string url in URLList)
		{
			HTTPRequest request = new HTTPRequest();
			MultiRequestCoroutines.Add(GetInstance().StartCoroutine(request.Request<object>(url, GetInstance().TryCount, null, null, null, null, null, time_out_time)));
			MultiRequestList.Add(request);
		}
		GetInstance().StartCoroutine(CheckMultiRequestStatus(wwwRequestIndexChanged, wwwMultiRequestProgress, wwwAllRequestCompleted));
	}

	/// <summary>
	/// wwwAllRequestCompleted receives the WWW objects in completion order, not URL order, together
	/// with NON_ERROR or ERR_UNCONNECTED.
	/// </summary>
	public static void RequestAssetBundles2(List<string> URLList, WWWRequestIndexChanged wwwRequestIndexChanged, WWWMultiRequestProgress wwwMultiRequestProgress, WWWAllRequestCompleted wwwAllRequestCompleted, float time_out_time)
	{
		GetInstance().m_RequestAssetBundles(URLList, wwwRequestIndexChanged, wwwMultiRequestProgress, wwwAllRequestCompleted, time_out_time);
	}

	// Request用
    IEnumerator CheckNodeStatus()
    {
        // Rechecks once per frame and ends only when the list is empty.
        while(RequestList.Count > 0)
        {   
            RequestList.RemoveAll(r => r.Status == RequestStatus.SUCCEEDED);
            yield return new WaitForEndOfFrame();
        }
    }

	// MultipleRequest用
	IEnumerator CheckMultiRequestStatus(WWWRequestIndexChanged requestChanged, WWWMultiRequestProgress progressChanged, WWWAllRequestCompleted completed)
	{
		// Holds the last summed progress so the report after the loop can reuse it.
		float totalProgress = 0f;
		List<WWW> succeededWWWs = new List<WWW>();
		ErrorCode errorCode = ErrorCode.NON_ERROR;
		while(true)
		{
			// 一つでもエラーがあれば全て中断
			if(MultiRequestList.Any(r => r.Status == RequestStatus.ERROR))
			{
				// Stops every download of the batch and drops the list, so succeededWWWs holds
				// only the downloads that finished before the failure.
				errorCode = ErrorCode.ERR_UNCONNECTED;
				MultiRequestCoroutines.ForEach(StopCoroutine);
				MultiRequestCoroutines.Clear();
				MultiRequestList.Clear();
				break;
			}
			if(progressChanged != null)
			{
				// Averages over the requests still listed, since finished ones were already
				// removed. A request with no WWW (still waiting on Caching.ready, or between
				// attempts after a failure) counts as 1. Example: two left at 0.5 and 1.0 give
				// 0.75.
				totalProgress = MultiRequestList.Sum(s => s.www == null ? 1f : s.www.progress);
				progressChanged(totalProgress / MultiRequestList.Count);
			}
			// At most one finished request is collected per frame, so n requests finishing
			// together take n frames to drain.
			HTTPRequest succeededRequest = MultiRequestList.FirstOrDefault(r => r.Status == RequestStatus.SUCCEEDED);
			if(succeededRequest != null)
			{
				succeededWWWs.Add(succeededRequest.www);
				MultiRequestList.Remove(succeededRequest);
				if(requestChanged != null)
				{
					requestChanged(succeededWWWs.Count);
				}
				if(MultiRequestList.Count <= 0)
				{
					MultiRequestCoroutines.Clear();
					break;
				}
			}
			yield return new WaitForEndOfFrame();
		}
		// Reports the last summed value, not the average.
		if(progressChanged != null)
		{
			progressChanged(totalProgress);
		}
		if(completed != null)
		{
			completed(succeededWWWs, errorCode);
		}
	}

	public static string CreateURL(bool isSecure, string apiName)
	{
		//Hook用
		if(apiName.StartsWith("file:"))
		{
			return apiName;
		}
		if(apiName.StartsWith("http:"))
		{
			return apiName;
		}	    
		string protocol = isSecure == true ? "https://" : "http://";
		return protocol + Singleton<HTTP>.I.HostName + Singleton<HTTP>.I.Prefix + apiName;
	}
	
	/// <summary>
	/// Same pass-through rules as CreateURL, but Prefix is left out.
	/// </summary>
	public static string CreateNonAjaxURL(bool isSecure, string pageName)
	{
		//Hook用
		if(pageName.StartsWith("file:"))
		{
			return pageName;
		}
		if(pageName.StartsWith("http:"))
		{
			return pageName;
		}	    
		string protocol = isSecure == true ? "https://" : "http://";
		return protocol + Singleton<HTTP>.I.HostName + pageName;
	}
	
	/// <summary>
	/// Example: "w_sword" with version 2 gives AssetBundleBasePath +
	/// "/weapon/w_sword.android.unity3d?v=2". A name that matches no pattern sits directly under
	/// the base path. URLToAssetBundleName reverses this to the bare name.
	/// </summary>
	public static string CreateAssetBundleURL(string assetName, float version)
	{
		string URL = "";

		//Androidのアセットを作成する場
		string Ext = ".android";
		
		string routedPath = string.Empty;
		// No two patterns can match the same name, because each pair differs within its fixed
		// leading characters, so the dictionary's enumeration order never changes which folder is
		// chosen.
		foreach(string pattern in Singleton<HTTP>.I.m_RoutingRules.Keys){
			if (Regex.Match(assetName, pattern).Success) {
				routedPath = Singleton<HTTP>.I.m_RoutingRules[pattern];
				break;
			}
		}
		
		if (string.IsNullOrEmpty(routedPath)) {
			URL = AssetBundleBasePath + "/" + assetName + Ext + ".unity3d?v=" + version;
		} else {
			URL = AssetBundleBasePath + "/" + routedPath + "/" + assetName + Ext + ".unity3d?v=" + version;
		}
		
		return URL;
	}

	/// <summary>
	/// Fixed path segment in every bundle URL; changing it moves all bundle downloads to another
	/// folder.
	/// </summary>
	private static string Unity_Version{
		get{
			return "4.5";
		}
	}
	
	private static string AssetBundleBasePath{
		get{
			return "http://" + Singleton<HTTP>.I.AssetHostName + Singleton<HTTP>.I.AssetPrefix + "/" + Unity_Version;
		}
	}
	
	public static string CreateAssetImageURL(string assetName)
	{
		string routedPath = string.Empty;
		foreach(string key in Singleton<HTTP>.I.m_RoutingRules.Keys){
			if(Regex.Match(assetName, key).Success){
				routedPath = Singleton<HTTP>.I.m_RoutingRules[key];
				break;
			}
		}
		
		return "http://" + Singleton<HTTP>.I.AssetHostName + "/images/" + routedPath + "/" + assetName + ".png";
	}
	
	public static string URLToAssetBundleName(string assetURL)
	{
		//Androidのアセットを作成する場
		string Ext = ".android";
		
		Uri uri = new Uri(assetURL);
		string AssetName = uri.Segments[uri.Segments.Length - 1].Replace(Ext + ".unity3d", string.Empty).Split('?')[0];
		return AssetName;
	}
	
	/// <summary>
	/// Returns the raw text of v, such as "2" or "1.5", without parsing it, or null when v is
	/// absent.
	/// </summary>
	public static string GetVersionFromUrl(string url)
	{
		Dictionary<string, string> Param = GetParameterFromUrl(url);
		if(!Param.ContainsKey("v"))
			return null;
		
		string version = Param["v"];
		return version;
	}
	
	/// <summary>
	/// Reads the text after the first '?', which must be present, and splits it into pairs; each
	/// pair must contain '=', and a repeated key throws because Dictionary.Add rejects duplicates.
	/// Example: "x?v=3&amp;a=b" gives {v: "3", a: "b"}, and "x?" gives an empty dictionary.
	/// </summary>
	public static Dictionary<string, string> GetParameterFromUrl(string url)
	{
		Dictionary<string, string> Param = new Dictionary<string, string>();
		string q = url.Split('?')[1];
		if(string.IsNullOrEmpty(q))
			return Param;
		
		string[] splits = q.Split('&');
		foreach(string split in splits)
		{
			string[] keyValue = split.Split('=');
			Param.Add(keyValue[0], keyValue[1]);
		}
		return Param;
	}
		
	public static string GetHost()
	{
		return Singleton<HTTP>.I.HostName;
	}
	
	#region POSTパラメータのヘルパー
	/// <summary>
	/// Pairs the arguments in order as key and value: ("id", 5, "name", "a") gives {id: 5, name:
	/// "a"}. A repeated key throws from Hashtable.Add.
	/// </summary>
	public static Hashtable MakePostParams(params object[] args){
		Hashtable postParams = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0) {
			Debug.LogError ("Error: Hash requires an even number of arguments!");
			return null;                    // Caller should check for null result 
		} else {
			for (int i = 0; i < args.Length - 1; i += 2) {
				postParams.Add(args[i], args[i + 1]);
			}
		}

		return postParams;
	}
	#endregion
	
	#region POSTパラメータのヘルパー2
	/// <summary>
	/// Same pairing for strings only, with null values stored as empty strings; an odd count also
	/// logs and returns null.
	/// </summary>
	public static Dictionary<string,string> MakePostParams2(params string[] args){
		Dictionary<string,string> postParams = new Dictionary<string, string>();
		if (args.Length % 2 != 0) {
			Debug.LogError ("Error: Hash requires an even number of arguments!");
			return null; 
		} else {
			for (int i = 0; i < args.Length - 1; i += 2) {
				postParams.Add(args[i], (args[i + 1] == null ? "" : args[i + 1]));
			}
		}
		
		return postParams;
	}
	#endregion
}
