/*
 * Matches native Facebook results to waiting C# callbacks, keyed by the result type's name. A
 * caller registers an Action<T> with RegisterCallback, which can also start a timeout coroutine.
 * Later an On...Completed entry point hands the raw string to InvokeCallback, which turns it into
 * T, then removes and fires the callback. Since the key is the type, only one request per result
 * type can wait at a time, and a new registration replaces the earlier one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookReceiver : Singleton<FacebookReceiver> {
	const float	DEFAULT_TIME_OUT = 15f;

	/// <summary>
	/// Pairs a callback with a random id, so a timeout coroutine can tell whether the entry it was
	/// started for is still the registered one.
	/// </summary>
	private class DelegateInfo {
		public string id;
		public System.Delegate del;
	}
	Dictionary<string, DelegateInfo> callbackDict = new Dictionary<string, DelegateInfo>();

	protected override void Initialize() {
	}

	public bool IsRequestRunning<T>() {
		return callbackDict.ContainsKey(typeof(T).ToString());
	}

	public void RegisterCallback<T>(System.Action<T> callback, float timeout = DEFAULT_TIME_OUT) where T : FacebookNativeResultBase, new() {
		var info = new DelegateInfo();
		info.id = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
		info.del = callback;
		callbackDict[typeof(T).ToString()] = info;

		// A timeout of zero or less starts no coroutine, so the callback waits until a result
		// arrives.
		if (timeout >= float.Epsilon) {
			StartCoroutine(CheckCallbackTimeOut<T>(timeout, info.id));
		}
	}

	public void InvokeCallback<T>(string resultStr) where T : FacebookNativeResultBase, new() {
		string key = typeof(T).ToString();
		Debug.Log("[FacebookReceiver] InvokeCallback<" + key + ">");
		if (callbackDict.ContainsKey(key) == false)
		{
			Debug.Log("[FacebookReceiver] !callbackDict.ContainsKey(" + key + ")");
			return;
		}
		T ret;
		try
		{
			// A result that does not start with '{' is wrapped, e.g. [1,2] becomes {"data":[1,2]}.
			// An empty string throws here and ends in the catch, which gives a T whose error holds
			// the exception text.
			if (resultStr [0] != '{') {
				resultStr = "{\"data\":" + resultStr + "}";
			}
			Debug.Log("[FacebookReceiver] resultStr => " + resultStr);
			ret = JSONSerializer.Deserialize<T>(resultStr);
		}
		catch (System.Exception e)
		{
			Debug.Log("[FacebookReceiver] failed to deserialize json => source:" + resultStr + " e:" + e.ToString());
			ret = new T();
			ret.error = e.ToString();
		}
		var callback = callbackDict[key].del as System.Action<T>;
		// The entry is removed before the callback runs, so the callback may register a new
		// request of the same type.
		callbackDict.Remove(key);
		if (callback != null)
		{
			callback(ret);
		}
	}

	IEnumerator CheckCallbackTimeOut<T>(float timeOut, string id) where T : FacebookNativeResultBase, new() {
		yield return new WaitForSeconds(timeOut);
		string key = typeof(T).ToString();
		if (!callbackDict.ContainsKey(key)) {
			yield break;
		}
		DelegateInfo info = callbackDict[key];
		// 判定中にキャンセルがかかっていたら。
		if (info.id != id) {
			yield break;
		}
		System.Action<T> callback = info.del as System.Action<T>;
		if (callback != null) {
			// The timed-out entry is removed only after the callback has run with the error
			// result.
			T ret = new T();
			ret.error = "Time out.";
			callback(ret);
			callbackDict.Remove(key);
		}
	}

	/// <summary>
	/// Each of these entry points passes the native string to InvokeCallback with the result type
	/// it belongs to.
	/// </summary>
	public void OnLoginCompleted(string result)
	{
		InvokeCallback<FacebookNativeLoginResult>(result);
	}

	public void OnLogoutCompleted(string result)
	{
		InvokeCallback<FacebookNativeLogoutResult>(result);
	}

	public void OnGetMeCompleted(string result)
	{
		InvokeCallback<FacebookNativeGetMeResult>(result);
	}

	public void OpenAppRequestDialogCompleted(string result)
	{
		InvokeCallback<FacebookNativeAppRequestResult>(result);
	}

	public void OnGetFriendInfoCompleted(string result)
	{
		InvokeCallback<FacebookNativeGetFriendInfoListResult>(result);
	}

	public void OnGetAppRequestsCompleted(string result)
	{
		InvokeCallback<FacebookNativeGetAppRequestResult>(result);
	}

	public void OnDeleteAppRequestCompleted(string result)
	{
		InvokeCallback<FacebookNativeDeleteAppRequestResult>(result);
	}

	public void OnGetFriendsCompleted(string result)
	{
		InvokeCallback<FacebookNativeGetFriendsAppResult>(result);
	}
}
