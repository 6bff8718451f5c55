/*
 * Holds the session cookie string in memory and persists it to PlayerPrefs so it survives
 * restarts. HTTPRequest calls IsValidCookie on each SET-COOKIE response header, stores accepted
 * ones through SetCookie, and sends GetCookie as the request Cookie header. Cookie text is parsed
 * into name/value pairs by splitting on ';' and '='. A shared static dictionary serves lookups
 * such as the slingshotpt value.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System;

public class CookieManager : Singleton<CookieManager>{

	private string m_Cookie = string.Empty;
	public string Cookie{
		get{ return m_Cookie; }
		private set{ m_Cookie = value; }
	}
	/// <summary>
	/// PlayerPrefs key under which the raw cookie string is saved and reloaded.
	/// </summary>
	static readonly string COOKIE_STORE_KEY = "COOKIE_STORE";

	protected override void Initialize ()
	{
		// Loads any saved cookie into memory when the singleton starts.
		GetCookie();
	}

	const string COOKIE_KEY_DOMAIN 	= "domain";
	const string COOKIE_KEY_EXPIRES	= "expires";
	const string COOKIE_KEY_PATH	= "path";
	const string COOKIE_KEY_PT		= "slingshotpt";

	/// <summary>
	/// Shared by all lookups and only added to, never cleared, so keys from an earlier cookie stay
	/// until a later one overwrites them.
	/// </summary>
	static Dictionary<string, string> cookieDictionary = new Dictionary<string, string>();

	/// <summary>
	/// Parses into a fresh dictionary so that a rejected cookie never reaches cookieDictionary.
	/// </summary>
	public bool IsValidCookie(string rawCookie){
		Dictionary<string, string> dic = new Dictionary<string, string>();
		GenerateCookieDictionary(rawCookie, dic);

		// The domain attribute is required and compared only for hosts other than LOCAL and
		// US_LOCAL.
		if( Singleton<HTTP>.I.HttpHostType != HTTP_HOST.LOCAL && Singleton<HTTP>.I.HttpHostType != HTTP_HOST.US_LOCAL){
			// ドメインはlocaltestしか必須にしない
			if( ! dic.ContainsKey(COOKIE_KEY_DOMAIN)){
				Debug.LogError("CookieManager IsValidCookie Error domain is null");
				return false;
			}
			// 念のためドメインチェック
			if( ! Singleton<CookieManager>.I.GetCookieDomain().Equals(dic[COOKIE_KEY_DOMAIN])){
				Debug.LogError("CookieManager IsValidCookie Error domain is inValid\trowCookieDomain=" + dic[COOKIE_KEY_DOMAIN] + "\tcorrectCookie=" + Singleton<CookieManager>.I.GetCookieDomain());
				return false;
			}
		}

		//有効期限の確認（なくてもよい）
		DateTime rowCookieExpired;
		// A missing or unparsable expires passes; only a date that parses and lies before local
		// DateTime.Now rejects the cookie.
		if(dic.ContainsKey(COOKIE_KEY_EXPIRES) && DateTime.TryParse(dic[COOKIE_KEY_EXPIRES], out rowCookieExpired) && DateTime.Now > rowCookieExpired){
			Debug.LogError("CookieManager Error expires over rowCookieExpired=" + rowCookieExpired.ToString() + "\tcurrentDateTime=" + DateTime.Now.ToString());
			return false;
		}
		return true;
	}

	/// <summary>
	/// The whole header is parsed, so attributes such as path and domain become keys beside the
	/// cookie pair, e.g. "a=1; path=/; secure" gives a=1, path=/, secure="".
	/// </summary>
	static void GenerateCookieDictionary(string rawCookie, Dictionary<string, string> dic){
		char[] splitToken={';'};
		string[] cookieArray = rawCookie.Split(splitToken);
		foreach(string c in cookieArray){
			// 空文字を見つけたら無視
			if(string.IsNullOrEmpty(c)){
				continue;
			}
			string[] cookieConponentArray = c.Split('=');
			// A repeated key overwrites the earlier value.
			dic[cookieConponentArray[0].Trim()] = cookieConponentArray.Length > 1 ? cookieConponentArray[1].Trim() : string.Empty;
		}
		foreach(string key in dic.Keys){
			Debug.Log("CookieManager\tGenerateCookieDictionary\tkey=" + key);
		}
	}

	string GetCookieDomain(){
		return "us-game.example";
	}

	/// <summary>
	/// The order is memory first, then the parsed dictionary, then PlayerPrefs, so lookups see the
	/// new values at once.
	/// </summary>
	public static void SetCookie(string cookie){
		Singleton<CookieManager>.I.Cookie = cookie;
		GenerateCookieDictionary(cookie, cookieDictionary);
		// 起動時に読み込みたいのでPlayerPrefsで保存
		PlayerPrefs.SetString(COOKIE_STORE_KEY, cookie);
		PlayerPrefs.Save();
	}

	public static bool HasCookie () {
		return GetCookie().Length > 0;
	}

	/// <summary>
	/// Falls back to PlayerPrefs only while the in-memory cookie is empty, and returns "" if
	/// nothing was ever saved.
	/// </summary>
	public static string GetCookie(){
		// Cookieがなかったら再読込してみる
		if(string.IsNullOrEmpty(Singleton<CookieManager>.I.Cookie)){
			Singleton<CookieManager>.I.Cookie = 
					PlayerPrefs.GetString(COOKIE_STORE_KEY, string.Empty);
		}
		return Singleton<CookieManager>.I.Cookie;
	}

	/// <summary>
	/// Builds the dictionary lazily from the current cookie on first use, and returns null when the
	/// name is absent.
	/// </summary>
	public string GetCookieValue(string name){
		if (cookieDictionary.Count <= 0) {
			GenerateCookieDictionary(Singleton<CookieManager>.I.Cookie, cookieDictionary);
		}

		if(!cookieDictionary.ContainsKey(name))
			return null;
		return cookieDictionary[name];
	}

	public string getPtCookieName(){
		return COOKIE_KEY_PT;
	}
	
	public string GetPtCookieValue(){
		return GetCookieValue(COOKIE_KEY_PT);
	}

	public void OnApplicationQuit()
	{
		// Writes the current cookie back in case it changed since the last SetCookie.
		PlayerPrefs.SetString(COOKIE_STORE_KEY, Singleton<CookieManager>.I.Cookie);
		PlayerPrefs.Save();
	}
}
