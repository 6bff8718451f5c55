/*
 * Runs one HTTP GET or form POST as a Unity coroutine over WWW, retrying on failure, and hands the
 * result to caller callbacks. Request builds the form once; each attempt builds headers, picks
 * asset-bundle, image or general handling by the URL's ending, and polls the WWW every frame,
 * treating stalled progress as a timeout. Status, www and error are public, so HTTP's watcher
 * coroutines can poll them. Status goes from NONE to CONNECTING and ends at SUCCEEDED, ERROR or
 * TIMED_OUT. Successful replies also store cookies and cache downloaded images.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using BestHTTP;

[System.Serializable]
public class HTTPRequest
{	
    /// <summary>
    /// Set by Request; HTTP's watchers use it to drop finished requests and to abort batches.
    /// </summary>
    public RequestStatus Status;   //!< @~japanese ここの操作をするとハマりまくるので絶対に触らない
	public RequestType RequestFileType;
    /// <summary>
    /// The WWW of the current attempt; it is set to null after a failed attempt, and Abort and
    /// ToDestroy need it to be non-null.
    /// </summary>
    public WWW www;
    public string error;
    public float mTimeOut = 5f;
	public int mRetryCount = 30;

    public HTTPRequest(){}

    public void SetTimeOut(float timeout) {
        mTimeOut = timeout;
    }

	public void Abort()
	{
		www.Dispose();
	}

    /// <summary>
    /// retryCount n allows up to n + 1 attempts with a 0.5-second pause between them. After a
    /// failure with retryCount ≥ 1, the loop condition decrements it and tries again; with 0, the
    /// failure is final. If both callbacks are given, the raw one wins over the JSON one.
    /// </summary>
    public IEnumerator Request<T>(
				string URL,
				int retryCount,
				object postData,
				WWWProgressChanged wwwProgressChanged,
				WWWResponce wwwResponce,
				WWWJSONResponce<T> wwwJsonResponce,
				WWWFailed wwwFailed,
				float time_out_time = 15f) where T: new()
    {
		bool isCache = false;
		
		Status = RequestStatus.NONE;

		float time = 0f;		// 処理開始からのタイムアウト時間（秒）
		float progress = 0.0f;

		WWWForm wwwForm = CreateRequestFormData(postData);

		do
		{
			Status = RequestStatus.CONNECTING;
			progress = 0.0f;
			time = 0f;
				
			// リクエストヘッダ生成
			Hashtable requestHeaders = new Hashtable();
			// Headers are rebuilt on every attempt, so each attempt sends the cookie CookieManager
			// holds at that moment.
			requestHeaders.Add("Cookie", CookieManager.GetCookie());

			requestHeaders.Add("apv",NetworkNative.getNativeVersionName());
			requestHeaders.Add("RequestToken", HTTPRequest2.CreateRequestToken());

			if(Application.systemLanguage == SystemLanguage.Japanese){
				requestHeaders.Add("Accept-Language", "ja");
			}else{
				requestHeaders.Add("Accept-Language", "en");
			}

			// Bundle URLs are always fetched without a body, so postData is ignored for them.
			if (URL.EndsWith (".unity3d") == true)
			{
				// キャッシュから読むパターン
				while (!Caching.ready) {
					yield return null;
				}
				www = new WWW(URL, null, requestHeaders);
				RequestFileType = RequestType.ASSETBUNDLE;
			}
			else
			{
				if (URL.EndsWith (".jpg") == true ||
				    URL.EndsWith (".png")) {
					//先にキャッシュフォルダから読んで見る。
					if(ImageCache.URLisCached(URL))
					{
						// The rewritten URL persists across retries, and isCache stops the file
						// from being written back to the cache.
						URL = ImageCache.URLToFileUrl(URL);
						isCache = true;
					}
					RequestFileType = RequestType.IMAGE;
				} else {
					RequestFileType = RequestType.GENERAL;
				}
				if (wwwForm == null) {
					www = new WWW (URL, null, requestHeaders);
				} else {
					www = new WWW (URL, wwwForm.data, requestHeaders);
				}
			}

			if(wwwProgressChanged != null) {
				wwwProgressChanged.Invoke(0f);
			}
			// 終わるか時間切れになるまで監視する
			while(www.isDone == false && www.error == null && Status == RequestStatus.CONNECTING)
			{
				// 受信データが変化していたら、タイマーリセット
				if(progress != www.progress) {
					// Any change in progress restarts the stall timer: with time_out_time 15, a
					// download fails only after about 15 seconds without progress, however long it
					// runs in total.
					time = 0f;
					progress = www.progress;
					// 進捗通知
					if(wwwProgressChanged != null) {
						wwwProgressChanged.Invoke(progress);
					}
				} else { // 変化していなかったらタイマー加算
					time += Time.deltaTime;
				}
				// タイムアウト判定
				if(time > time_out_time){
					Status = RequestStatus.TIMED_OUT;
                    Debug.LogError("Time Out!!!! : " + URL);
					break;
				}
				yield return new WaitForEndOfFrame();
			}
			// 進捗通知（終了）
			if(wwwProgressChanged != null) {
				wwwProgressChanged.Invoke(1f);
			}
			
			// エラー処理
			if (!string.IsNullOrEmpty(www.error) || Status == RequestStatus.TIMED_OUT)
			{
				RequestStatus tmpStatus = RequestStatus.NONE;
				// Host-resolution failures end as TIMED_OUT. A stall or any other WWW error ends
				// as ERROR, with error set to "timeout" for a stall.
				if(!string.IsNullOrEmpty(www.error) && (www.error.Contains("Could not resolve host") || www.error.Contains("Resolving host timed out"))) {
					error = "timeout";
					tmpStatus = RequestStatus.TIMED_OUT;
				} else {
					error = Status == RequestStatus.TIMED_OUT ? "timeout" : www.error;
					tmpStatus = RequestStatus.ERROR;
				}
					
				www.Dispose();
				www = null;

				// Between attempts Status stays at CONNECTING or TIMED_OUT; it takes the final
				// failure status only when no retries remain, just before wwwFailed runs.
				if(retryCount >= 1) {
					yield return new WaitForSeconds(0.5f);
				} else {
					Status = tmpStatus;
					if(wwwFailed != null) {
						wwwFailed.Invoke(error);
					}
					yield break;
				}
			}
			else
			{
				Status = RequestStatus.SUCCEEDED;
				if(www.responseHeaders.ContainsKey("SET-COOKIE")) {
					if (Singleton<CookieManager>.I.IsValidCookie(www.responseHeaders["SET-COOKIE"])) {
						CookieManager.SetCookie(www.responseHeaders["SET-COOKIE"]);
					} else {
						Debug.LogError("is invalid cookie format");
					}
				}
				
				if(RequestFileType == RequestType.IMAGE) {
					//キャッシュにダウンロードしたファイルを保存
					if(!isCache)
					{
						Debug.Log(www.bytes);
						ImageCache.writeCache(URL, www.bytes, null);
					}
				}

				if (wwwResponce != null) {
					wwwResponce(www, www.bytes);

				} else if (wwwJsonResponce != null) {
					var jsonstr = www.text;

					Debug.LogWarning("JSONResponce:" + jsonstr);

					// 空ならそれっぽい初期化した物を渡す
					if(jsonstr == "[]"){
						// A body of exactly "[]" skips deserialization and delivers new T().
						T data = new T();
						wwwJsonResponce(www, data);

					// 値があればデシリアライズして渡す
					}else{
						T data = JSONSerializer.Deserialize<T>(jsonstr);
						wwwJsonResponce(www, data);
					}
				}

				// Leaves the retry loop, so a success is never followed by another attempt.
				break;
			}
		} while(retryCount-- > 0);
    }
    
    /// <summary>
    /// A Hashtable becomes one form field per entry through ToString; any other object contributes
    /// its public fields by name, and properties are not read. Null postData means no body.
    /// </summary>
    public WWWForm CreateRequestFormData(object postData)
	{
		if(postData == null){
			return null;
		}

		WWWForm wwwForm = new WWWForm();
		if(postData is Hashtable){
			foreach(DictionaryEntry kvp in (Hashtable)postData)
			{
				string value = kvp.Value.ToString();
				wwwForm.AddField(kvp.Key.ToString(), value);
			}
		} else {
			FieldInfo[] Fields = postData.GetType().GetFields();
			foreach(FieldInfo Field in Fields)
			{
				wwwForm.AddField(Field.Name, Field.GetValue(postData).ToString());
			}
		}
        
        return wwwForm;
    }

	/// <summary>
	/// Unlike Abort, it also clears www; both require www to be set.
	/// </summary>
	public void ToDestroy()
	{
		www.Dispose();
		www = null;
	}	
}
