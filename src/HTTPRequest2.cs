using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
/// <summary>
/// HTTPRequest2
/// 
/// 通信処理をまとめたクラス
/// </summary>
public class HTTPRequest2 : Singleton<HTTPRequest2>
{
	/// <summary>
	/// Locale type key
	/// 
	/// MasterDataStorage で登録しているキーと同じ
	/// </summary>
	#if UNITY_EDITOR
	public static readonly string LOCALE_TYPE_KEY = "http2locale";
	#else
	public static readonly string LOCALE_TYPE_KEY = "http2locale";
	#endif

	private const int DEFAULT_REQUEST_NUM = 10;
	private static string m_UserKey;
	//---------------------------------------------------
	// var field
	//---------------------------------------------------
	[SerializeField]
	private float REQ_TIMEOUT = 20.0f;	// キャッシュができれば戻す予定
	[SerializeField]
	private float RETRY_WAIT = 1.0f;		// キャッシュができれば戻す予定
	[SerializeField]
	private int MAX_RETRY = 10;	// キャッシュができれば戻す予定
	// GameWebAPIで定義しているHTTP_HOSTのなるべく同じ順番にして
	private readonly string[] API_HOSTS = new string[]{
		"http://" + HTTP.LocalHost,
		"",
		"",//local
		"",	//192.168.0.101
		"",
		"",//xx
		"",
		"",
		"http://api.game.example",
	};
	private readonly string[] SSL_API_HOSTS = new string[]{
		"http://" + HTTP.LocalHost,
		"",
		"",//local
		"",	//192.168.0.101
		"",
		"",//xx
		"",
		"",
		"https://secure.game.example",
	};
	private readonly string[] IMG_HOSTS = new string[]{
		"http://" + HTTP.LocalHost,
		"",
		"",
		"",	//192.168.0.101
		"",
		"",//xx
		"",
		"",
		"http://img.game.example",
	};
	private readonly Dictionary<string, string> m_RoutingRules = new Dictionary<string, string> 
	{
		{"w_","weapon"},			// ゲーム内の「武器」
		{"b_","body"},				// ゲーム内の「機体」
		{"h_","head"},				// ゲーム内の「頭」

		{"ac_","accessory"},		// ゲーム内の「アクセサリ」
		{"i_","item"},				// ゲーム内の「アイテム武器系」
		{"c_","consumable"},		// ゲーム内の「素材アイテム」

		{"ParameterIndex","ai"},	// ゲーム内のユーザーステータスがない場合の「父ちゃんの挨拶」
		{"BGM","sound/bgm"},		// BGM
		{"talk_","talk"},			// talk
		{"re_","recipe"},			// re
		{"voice_","sound/voice"},	// voice
		{"resp","resistance"},		// 属性と状態異常
		{"se_","sound/se"},			// SE
		{"q_","quest"},				// q
		{"sh_","shop"},				// sh

		{"ev_","event"},			// helpのイベント帳
	};
	private UnityEngine.Object m_CriticalSection = new UnityEngine.Object();

	private List<ErrorCatchModel> m_CatchedErrorModelList = new List<ErrorCatchModel>();

	protected override void Initialize()
	{
		if (Singleton<HTTP>.I.HttpHostType != HTTP_HOST.PRODUCTION && Singleton<HTTP>.I.HttpHostType != HTTP_HOST.US_PRODUCTION) {
			REQ_TIMEOUT *= 10;
		}
	}

	//---------------------------------------------------
	// public function
	//---------------------------------------------------
	public string encrypt (string baseString) {
		return AES.Encrypt (baseString, m_UserKey);
	}
	/// <summary>
	/// Creates the request token.
	/// </summary>
	/// <returns>The request token.</returns>
	public static string CreateRequestToken()
	{
		var t = UnixTime.Now;
		var token = "2" + ":" + t.ToString();
		token = AES.Encrypt(token, string.Empty);
		return token;
	}
    


	public string GetHost(bool use_ssl = false){
		if (use_ssl)
			return SSL_API_HOSTS[(int)Singleton<HTTP>.I.HttpHostType];
		else
			return API_HOSTS[(int)Singleton<HTTP>.I.HttpHostType];
	}
	public string GetImageHost(){
		return IMG_HOSTS[(int)Singleton<HTTP>.I.HttpHostType];
	}

	private bool CheckAndGetCahceData<T>(APISuccess<T> complete) where T : BaseModel<T>
	{
		LocalCacheManager lcm = Singleton<LocalCacheManager>.I;
		if (null == lcm)
		{
			return false;
		}

		T result = null;
		Type type = typeof(T);
		// BaseModel<T>のactioncodeの値を使った方がいいかも？
		switch(type.ToString())
		{
		case "UserMyModel":
			if(null != lcm.My)
			{
				result = lcm.My.GetClone() as T;
			}
			break;
		case "UserMyExtModel":
			if(null != lcm.MyExt)
			{
				result = lcm.MyExt.GetClone() as T;
			}
			break;
		case "CharaModels":
			if(null != lcm.UserChara)
			{
				result = lcm.UserChara.GetClone() as T;
			}
			break;
		case "EquipmentsModel":
			if(null != lcm.Equipments)
			{
				result = lcm.Equipments.GetClone() as T;
			}
			break;
		case "ItemModels":
			if(null != lcm.Items)
			{
				result = lcm.Items.GetClone() as T;
			}
			break;
		case "UserSettingModel":
			if(null != lcm.UserSettings)
			{
				result = lcm.UserSettings.GetClone() as T;
			}
			break;
		case "UserHomeModel":
			if(null != lcm.UserHome)
			{
				result = lcm.UserHome.GetClone() as T;
			}
			break;
		case "TipsListModel":
			if (null != lcm.Tips)
			{
				result = lcm.Tips.GetClone() as T;
			}
			break;
		case "RecipeModels":
			if (null != lcm.Recipes)
			{
				result = lcm.Recipes.GetClone() as T;
			}
			break;
		}
		if (null != result) {
			complete(result);
			return true;
		}
		return false;
	}

	private bool SetCahceData<T>(T model, APISuccess<T> complete) where T : BaseModel<T>
	{
		LocalCacheManager lcm = Singleton<LocalCacheManager>.I;
		if (null == lcm)
		{
			return false;
		}

		bool miss = true;	// 念のため
		Type type = typeof(T);
		// BaseModel<T>のactioncodeの値を使った方がいいかも？
		switch(type.ToString())
		{
			case "UserMyModel":
				UserMyModel my = model as UserMyModel;
				if (null != my && null != my.my)
				{
					lcm.My.Update(my);
				}
				break;
			case "UserMyExtModel":
				UserMyExtModel myExt = model as UserMyExtModel;
				if (null != myExt && null != myExt.myExt)
				{
					lcm.MyExt.Update(myExt);
				}
				break;
			case "CharaModels":
				CharaModels chara = model as CharaModels;
				if (null != chara && null != chara.charas)
				{
					lcm.UserChara.Update(chara);
				}
				break;
			case "EquipmentsModel":
				EquipmentsModel equipment = model as EquipmentsModel;
				if (null != equipment && null != equipment.equipments)
				{
					lcm.Equipments.Update(equipment);
				}
				break;
			case "ItemModels":
				ItemModels item = model as ItemModels;
				if (null != item && null != item.items)
				{
					lcm.Items.Update(item);
				}
				break;
			case "UserSettingModel":
				UserSettingModel setting = model as UserSettingModel;
				if (null != setting && null != setting.setting)
				{
					lcm.UserSettings.Update(setting);
				}
				break;
			case "UserHomeModel":
				UserHomeModel Home = model as UserHomeModel;
				if (null != Home)
				{
					lcm.UserHome.Update(Home);
				}
				break;
			case "TipsListModel":
				TipsListModel tips = model as TipsListModel;
				if (null != tips && null != tips.tips)
				{
					lcm.Tips.Update(tips);
				}
				break;
			default:
				miss = false;
				break;
		}
		if (null != model) {
			if (miss)
			{
				complete(CommonExtension.Clone<T>(model));
				return true;
			}
		}
		return false;
	}

	public void RequestAPI<T>(string api, APISuccess<T> oncomplete, string errorMsg = null, bool use_ssl = false) where T : BaseModel<T>, new()
	{
		if (api == null) Debug.LogError("api Is NULL このエラーがでたら呼んでください  ");
		if(CheckAndGetCahceData(oncomplete))
		{
			return;
		}
		Debug.Log(("[HTTPRequest2] RequestAPI<"+typeof(T).ToString()+"> api : "+api).Color(Color.cyan));
		//--------
		WWWForm form = new WWWForm ();
		form.AddField ("apv", NetworkNative.getNativeVersionName ());
		//--------
		RequestAPIImpl<T>(api, form, oncomplete, use_ssl);

	}
    public void RequestAPI<T>(string api, Dictionary<string,string> postData, APISuccess<T> oncomplete, string errorMsg = null, bool use_ssl = false) where T : BaseModel<T>, new()
	{
		if (api == null) Debug.LogError("api Is NULL このエラーがでたら呼んでください  ");
		//-- debug
		List<string> list = new List<string>();
		foreach(KeyValuePair<string, string> kvp in postData) {
			list.Add(kvp.Key + ":" + kvp.Value);
		}
		Debug.Log (("[HTTPRequest2] RequestAPI<"+typeof(T).ToString()+"> api : "+api + "?" + String.Join("&", list.ToArray())).Color (Color.cyan));
		//--------
		WWWForm form = new WWWForm ();
		//--------
		foreach (var key in postData.Keys) {
			form.AddField(key, postData[key]);
		}
		//--------
		RequestAPIImpl<T>(api, form, oncomplete, use_ssl);
	}

	private void RequestAPIImpl<T>(string api, WWWForm form, APISuccess<T> oncomplete, bool use_ssl = false) where T : BaseModel<T>, new() {
		string url = (GetHost(use_ssl) + "/ajax") + api;
		lock (m_CriticalSection) {
			StartCoroutine(this.Request<T>(REQ_TYPE.API, url, form, delegate(WWW www, ERROR_TYPE errorType) {
				if (www.isDone && errorType == ERROR_TYPE.NONE) {
					ReqesutAPISuccess<T>(www, oncomplete);
				} else {
					T errorModel = default(T);
					switch (errorType) {
					case ERROR_TYPE.TIME_OUT:
						errorModel = HTTPRequest2.CreateClientErrorResponse<T>(ErrorCode.ERR_API_REQUEST_CONNECTION_TIMEOUT, Message.Client_error_msg.ERR_CONNECTION_TIMEOUT);
						break;
					case ERROR_TYPE.CANT_RESOLVE_HOST:
						errorModel = HTTPRequest2.CreateClientErrorResponse<T>(ErrorCode.ERR_UNCONNECTED, Message.Client_error_msg.ERR_UNCONNECTED);
						break;
					case ERROR_TYPE.RESOLVING_HOST_TIMEOUT:
						errorModel = HTTPRequest2.CreateClientErrorResponse<T>(ErrorCode.ERR_UNCONNECTED, Message.Client_error_msg.ERR_UNCONNECTED);
						break;
					case ERROR_TYPE.CANT_RESOLVE_HOST_ANDROID_EOF:
						errorModel = HTTPRequest2.CreateClientErrorResponse<T>(ErrorCode.ERR_UNCONNECTED_ANDROID_EOF_EXCEPTION, Message.Client_error_msg.ERR_CONNECTION_TIMEOUT);
						break;
					case ERROR_TYPE.CANT_RESOLVE_HOST_ANDROID_FILE:
						errorModel = HTTPRequest2.CreateClientErrorResponse<T>(ErrorCode.ERR_UNCONNECTED_ANDROID_FILE_NOT_FOUND_EXCEPTION, Message.Client_error_msg.ERR_CONNECTION_TIMEOUT);
						break;
					default:
						errorModel = HTTPRequest2.CreateClientErrorResponse<T>(ErrorCode.ERR_UNCONNECTED, Message.Client_error_msg.ERR_UNCONNECTED);
						break;
					}
					oncomplete(errorModel);
				}
				if (www != null) {
					www.Dispose();
					www = null;
				}
			}, DEFAULT_REQUEST_NUM, 0f));
		}

	}
	private void ReqesutAPISuccess<T>(WWW www, APISuccess<T> oncomplete) where T : BaseModel<T>, new () 
	{
		string json = www.text;
		T model;
		if (json == "[]") {
			model = new T();
		} else if (www.error != null && string.IsNullOrEmpty(json)) {
			Debug.LogError("www.error + "+www.error);
			model = CreateClientErrorResponse<T>(ErrorCode.ERR_UNKNOWN, Message.Client_error_msg.ERR_UNKNOWN);
		} else {
			//-----
			// 暗号化
			//-----
			if (www.responseHeaders.ContainsKey("X-COMPRESS-ENCRYPT"))
			{
				//-----
				// uhkeyが無いみたいな話
				//-----
				if (string.IsNullOrEmpty(m_UserKey)) {
					model = CreateClientErrorResponse<T>(ErrorCode.ERR_UNKNOWN, Message.Client_error_msg.ERR_UNKNOWN);
					oncomplete(model);
					return;
				}
				//--------
				try {
					json = AES.Decrypt(Regex.Unescape(json), m_UserKey, true);
				} catch (Exception e) {
					Debug.LogError(e);
					model = CreateClientErrorResponse<T>(ErrorCode.ERR_UNKNOWN, Message.Client_error_msg.ERR_UNKNOWN);
					oncomplete(model);
					return;
				}
				Debug.Log("Response param(Decrypted): " + json.Color(new Color(0f,0.5f, 0.5f)));
			}
			//--------
			// パース
			//--------
			try {
				model = JSONSerializer.Deserialize<T>(json);
			} catch (Exception e) {
				Debug.LogError(e+" www.text(decrypted) = "+ json);
				model = CreateClientErrorResponse<T>(ErrorCode.ERR_UNKNOWN, Message.Client_error_msg.ERR_UNKNOWN);
				oncomplete(model);
				return;
			}
			if (!string.IsNullOrEmpty(model.uhkey))
			{
				m_UserKey = model.uhkey;
			}
		}
		//-----
		// 各キャッシュ削除命令処理
		//-----
		if (null != model.clearCache && 0 < model.clearCache.Count)
		{
			foreach(string cache in model.clearCache)
			{
				Singleton<LocalCacheManager>.I.ClearCache(cache);
			}
		}
		//-----
		// 通信レスポンスにエラーが存在する
		//-----
		if ( model.IsError() ) {	// エラー時
 			oncomplete (model);
		} else {
			//-----
			// キャッシュ更新
			//-----
			model.UpdateCache();

			if (SetCahceData(model, oncomplete)) {
				return;
			}

		 	oncomplete(model);
		}

	}

	/// <summary>
	/// 非同期で画像をLoadする
	/// 
	/// Parameter		説明
	///  - oncomplete	読み込み完了際に呼ばれる
	///  - delay		feature
	/// </summary>
	public void LoadImage(string imagePath, ImageSuccess oncomplete = null, ImageFail onFail = null, float delay = 0f, bool useMemcache = false) {
		LoadImage (imagePath, -1, oncomplete, onFail, delay, useMemcache);
	}
	public void LoadImage(string imagePath, int version, ImageSuccess oncomplete = null, ImageFail onFail = null, float delay = 0f, bool useMemcache = false) {

		string url = GetImageAssetURL (imagePath, version);

		string version_extension = string.Empty;
		if (version >= 0) {
			version_extension = "?v=" + version.ToString();
		}

		if (useMemcache)
		{
			Debug.Log("[Texture]LoadTexture using new cache");
		}
		TextureMemcache cache = Singleton<TextureMemcacheManager>.I.GetCache(imagePath + version_extension);

		if (useMemcache && cache != null) {
			if (null == cache.texture)
			{
				Debug.Log("Cache load = " + imagePath + version_extension);
				if (null != oncomplete)
					cache.onCompleteList.Add(oncomplete);
				if (null != onFail)
					cache.onFailList.Add(onFail);
			} else {
				Debug.Log("Cache image = " + imagePath + version_extension);
				if (null != oncomplete)
					oncomplete(cache.texture, imagePath + version_extension);
			}
			return;
		} else if (useMemcache)
		{
			cache = Singleton<TextureMemcacheManager>.I.Create(imagePath + version_extension);
			if (null != oncomplete)
				cache.onCompleteList.Add(oncomplete);
			if (null != onFail)
				cache.onFailList.Add(onFail);
		}
		Debug.Log("Request image = " + imagePath + version_extension);
		StartCoroutine(this.Request<DummyModel>(REQ_TYPE.IMG, url, null, delegate(WWW www, ERROR_TYPE errorType) {
			if (errorType != ERROR_TYPE.NONE || (www.error != null && www.error.Length > 0)) {
				if (useMemcache)
				{
					foreach (ImageFail fail in cache.onFailList)
					{
						fail(www);
					}
					if (Singleton<TextureMemcacheManager>.I.Caches.ContainsKey(imagePath + version_extension))
						Singleton<TextureMemcacheManager>.I.Caches.Remove(imagePath + version_extension);
				} else
				{
					if (null != onFail)
						onFail(www);
				}
				return;
			}
			LoadImageSuccess(www, oncomplete, imagePath + version_extension, cache, useMemcache);
		}, MAX_RETRY, delay));
	}

	private void LoadImageSuccess(WWW www, ImageSuccess oncomplete, string image_path, TextureMemcache cache, bool useMemcache = false) {

		Texture2D tex = www.textureNonReadable;

		if (tex != null) {
			if (www.url.StartsWith ("http")) {
				// ローカルファイルは無視する
				try {
					ImageCache.writeCache (www.url, www.bytes);
				} catch (Exception) {	// ディスク容量不足+上書き権限がないかもしれない
					Singleton<ResourceManager>.I.DiskError = true;
				}
			}
			if (useMemcache && null != cache)
			{
				cache.texture = tex;
				cache.material.mainTexture = tex;
				foreach (ImageSuccess complete in cache.onCompleteList)
				{
					complete(tex, image_path);
				}
			} else {
				if (null != oncomplete) {
					oncomplete (tex, image_path);
				}
			}
		}
	}
	
	/// <summary>
	/// Request通信本体
	/// </summary>
	/// <param name="reqType"></param>
	/// <param name="url"></param>
	/// <param name="form"></param>
	/// <param name="oncomplete"></param>
	/// <param name="requestNum"></param>
	/// <param name="delay"></param>
	/// <returns></returns>
	private IEnumerator Request<T>(REQ_TYPE reqType, string url, WWWForm form, RequestCompleted oncomplete, int requestNum = DEFAULT_REQUEST_NUM, float delay = 0f)  where T : BaseModel<T>, new()
	{
		yield return new WaitForSeconds(delay);

		requestNum --;
		using (WWW con = new WWW(url, form == null ? null : form.data, CreateHeader(reqType)))
		{
			float time = 0f;
			while (true)
			{
				string error = con.error;
				if (time >= REQ_TIMEOUT) error = "SelfTimeOut";
				if (error != null)  {
					ERROR_TYPE errorType = ParseError(error);
					Debug.LogError("NetworkError [" + errorType +"][" + error + "] (" + requestNum + ")" + time.ToString("F3") + " " + url);
					if (DoRetry(errorType) && requestNum > 0){
						yield return new WaitForSeconds(RETRY_WAIT);
						StartCoroutine(this.Request<T>(reqType, url, form, oncomplete, requestNum));
					}
					else {
						Singleton<LocalCacheManager>.I.ClearAllCaches();
						oncomplete (con, errorType);
					}
					yield break;
				}
				if (con.isDone)
				{
					// debug log
					if (reqType == REQ_TYPE.API) {
						string responseParams = Regex.Unescape(con.text);
						Debug.Log("url:" + url + " RequestModel: " + typeof(T) + "\nResponse: " + responseParams);
					}
					if (con.responseHeaders.ContainsKey("SET-COOKIE")){
						if (Singleton<CookieManager>.I.IsValidCookie (con.responseHeaders["SET-COOKIE"]))
						    CookieManager.SetCookie(con.responseHeaders["SET-COOKIE"]);
						else 
							Debug.LogError("is invalid cookie format\trowCookie=" + con.responseHeaders["SET-COOKIE"]);
					}
					if (oncomplete != null) oncomplete (con, ERROR_TYPE.NONE);
					yield break;
				}

				time += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	//---------------------------------------------------
	// 各種小物メソッド
	//---------------------------------------------------
	private Hashtable CreateHeader(REQ_TYPE reqType)
	{
		Hashtable headers = new Hashtable();
		headers.Add("Access-Control-Request-Method", "POST");
		headers.Add("Cookie", CookieManager.GetCookie());
		headers.Add("apv", NetworkNative.getNativeVersionName());
		headers.Add("RequestToken", CreateRequestToken());

		if (Application.systemLanguage == SystemLanguage.Japanese)
			headers.Add("Accept-Language", "ja");
		else
			headers.Add("Accept-Language", "en");

		return headers;
	}

	private enum ERROR_TYPE : int
	{
		NONE,
		FATAL,
		CANT_RESOLVE_HOST,
		CANT_RESOLVE_HOST_ANDROID_EOF,
		CANT_RESOLVE_HOST_ANDROID_FILE,
		RESOLVING_HOST_TIMEOUT,
		TIME_OUT,
	}
	private enum REQ_TYPE : int
	{
		API,
		IMG,
		ASSET_BUNDLE
	}
	delegate void RequestCompleted(WWW ret, HTTPRequest2.ERROR_TYPE errorType);

	private ERROR_TYPE ParseError(string error)
	{
		Debug.Log (error);
		if (error.Contains("502") || error.Contains("503") || error.Contains("SelfTimeOut"))
		{
			return ERROR_TYPE.TIME_OUT;
		}
		if (error.Contains("Could not resolve host"))
		{
			return ERROR_TYPE.CANT_RESOLVE_HOST;
		}
		if (error.Contains("Resolving host timed out"))
		{
			return ERROR_TYPE.RESOLVING_HOST_TIMEOUT;
		}
		if (error.Contains("Unable to resolve host"))// auと携帯の場合
		{
			return ERROR_TYPE.CANT_RESOLVE_HOST;
		}
		if (error.Contains("host"))
		{
			return ERROR_TYPE.CANT_RESOLVE_HOST;
		}
		if (error.Contains("java.io.FileNotFoundException"))
		{
			return ERROR_TYPE.CANT_RESOLVE_HOST_ANDROID_FILE;
		}
		if (error.Contains("java.io.EOFException"))
		{
			return ERROR_TYPE.CANT_RESOLVE_HOST_ANDROID_EOF;
		}

		return ERROR_TYPE.FATAL;
	}
    /// <summary>
    /// Assetのディレクトリを取得する
    /// </summary>
    /// <param name="assetName"></param>
    /// <returns></returns>
	private string GetAssetDir(string assetName)
	{
		if (string.IsNullOrEmpty(assetName)) return string.Empty;
		foreach (string rule in m_RoutingRules.Keys)
		{
			if (assetName.StartsWith(rule))
			{
				return m_RoutingRules[rule];
			}
		}
		return string.Empty;
    }
    /// <summary>
    /// 画像のURLを作る
    /// versionが付いていなければ付ける
    /// </summary>
    /// <param name="imageName"></param>
    /// <returns></returns>
    private string GetImageAssetURL(string imageName, int version)
    {
		string ext = string.Empty;
		string v_url = string.Empty;
        // 拡張子は付いていない時にもつける
        if (!string.IsNullOrEmpty(imageName) && !imageName.EndsWith(".png") && !imageName.EndsWith(".jpg"))
        {
            ext = ".png";
        }
		if (version >= 0) {
			// バージョンコードは付いていない時にもつける
			v_url = "?v=" + version.ToString();

			// 拡張子が必ず入るので付いているかの確認ではなく両方つけるこれでいい
			ext += v_url;
		}

		// 名前付けルールによりリソースディレクトリを取得
		string dir = GetAssetDir(imageName) + "/";
		if (dir == "/"){
			dir = string.Empty;
		}
        string imageURL = string.Join("/", new string[] {
			IMG_HOSTS[(int)Singleton<HTTP>.I.HttpHostType],	// ホスト
            "images"+ "/" + dir + imageName + ext	// サージェクと
		});
		if (ImageCache.URLisCached (imageURL))
			return ImageCache.URLToFileUrl (imageURL);
		Debug.Log(imageURL);
		return imageURL;
	}
	public bool isImageCache( string imageName )
	{
		if ( string.IsNullOrEmpty(imageName) ) return false;
		string ext = string.Empty;
		// 拡張子は付いていない時にもつける
		if ( !imageName.EndsWith(".png") && !imageName.EndsWith(".jpg") )
		{
			ext = ".png";
		}

		// 名前付けルールによりリソースディレクトリを取得
		string dir = GetAssetDir(imageName) + "/";
		// ディレクトリ空にしろと言われてるので。
		if (dir == "/"){
			dir = string.Empty;
		}
		string imageURL = string.Join("/", new string[] {
			IMG_HOSTS[(int)Singleton<HTTP>.I.HttpHostType],	// ホスト
			"images"+ "/" + dir + imageName + ext	// サージェクと
		});
		if ( ImageCache.URLisCached(imageURL) ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// バックエンド通信エラー時の err_code と msg を返す
	/// </summary>
	/// <returns>The response.</returns>
	/// <param name="errorCode">Error code.</param>
	/// <param name="errorMessage">Error message.</param>
	public static T CreateClientErrorResponse<T>(ErrorCode errorCode, Message.Client_error_msg errorMessage) where T : BaseModel<T>, new()
	{
		T model = new T ();
		model.error = new List<string>();
		model.error.Add((((int)errorCode).ToString()));
		model.error.Add(GameString.GetString(errorMessage));
		return model;
	}
    
	/// <summary>
	/// リトライするか
	/// 
	/// NONE以外はリトライしない
	/// </summary>
	/// <returns></returns>
	/// <param name="errorType">Error type.</param>
	private bool DoRetry(ERROR_TYPE errorType)
	{
		return errorType == ERROR_TYPE.NONE;
    }

	#region エラーログ送信処理
	
	private bool IsPostErrorCatch { get { return true; } }

	void OnEnable()
	{
		if (IsPostErrorCatch) {
			Application.RegisterLogCallback (new Application.LogCallback(HandleLog));
			StartCoroutine (PostErrorMessage ());
		}
	}

	void OnDisable()
	{
		if (IsPostErrorCatch) {
			Application.RegisterLogCallback(null);
			StopCoroutine ("PostErrorMessage");
		}
	}

	#region private field
	/// <summary>
	/// Gets or sets the catched error model list.
	/// </summary>
	/// <value>The catched error model list.</value>
	private List<ErrorCatchModel> CatchedErrorModelList {
		get {
			return this.m_CatchedErrorModelList;
		}
		set {
			m_CatchedErrorModelList = value;
		}
	}
	#endregion

	public void HandleLog(string condition, string stackTrace, LogType type)
	{
		if (IsPostErrorCatch) {
			if (type == LogType.Exception) {
				Debug.Log ("[HandleUnityError] contidion:" + condition + "\n stackTrace:" + stackTrace);
				this.CatchedErrorModelList.Add(new ErrorCatchModel(condition, stackTrace));
			}
		}
	}
	/// <summary>
	/// Posts the error message.
	/// </summary>
	/// <returns>The error message.</returns>
	IEnumerator PostErrorMessage()
	{
		while (true) {
			yield return new WaitForSeconds (10.0f);
			if (this.CatchedErrorModelList.Count > 0) {
				List<ErrorCatchModel> postList = this.CatchedErrorModelList;
				this.CatchedErrorModelList = new List<ErrorCatchModel>();
				foreach (ErrorCatchModel model in postList)
				{
					Debug.Log("[PostErrorMessage] Condition:" + model.Condition + " StackTrace: " + model.StackTrace);
					this.RequestAPI<UnityErrorModel> ("/errortrace/unityerror", HTTP.MakePostParams2(
						"condition", model.Condition,
						"stackTrace", model.StackTrace)
					, (UnityErrorModel result) =>
					{
						// 失敗しても特に何もしない
					});
					yield return new WaitForSeconds(2.0f);
				}
				postList.Clear();
			}
		}
	}
	#endregion

	#region demo用ログ送信処理
	/// <summary>
	/// サーバにログ送信
	/// </summary>
	/// <param name="msg"></param>
	public void SendUserLogToServer(string msg)
	{
		this.StartCoroutine ("SendLogToServer", msg);
	}
	/// <summary>
	/// Send the log to server.
	/// </summary>
	/// <returns>The to server.</returns>
	/// <param name="msg">Message.</param>
	IEnumerator SendLogToServer(string msg)
	{
		yield return new WaitForSeconds (1.0f);
		Debug.LogError ("Sending log");
		this.RequestAPI<SendLogToServerModel> ("/debug/writetolog", HTTP.MakePostParams2(
			"message", msg)
		, (SendLogToServerModel result) =>
		{
			// 失敗しても特に何もしない
		});
	}
	#endregion

}
