/*
 * Stores app settings in PlayerPrefs under SETTINGS_ plus the SETTING_KEY name, so BGM is kept as
 * SETTINGS_BGM. Most properties read through a typed getter that returns a default when the key is
 * absent, and write through a setter that saves PlayerPrefs at once. Booleans are stored as ints:
 * 1 is true and any other value is false. The singleton survives scene loads and sends a native
 * referrer request when it initializes.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefsのラッパークラス
/// </summary>
public class UserSettings : Singleton<UserSettings>
{
	/// <summary>
	/// 全設定キー（この種類だけsetterもあり）
	/// </summary>
	public enum SETTING_KEY {
		/// <summary>
		/// Member names form the stored keys, so renaming a member leaves its saved value under the
		/// old key, and the property reads the default.
		/// </summary>
		SE,						// SE可否
		BGM,					// BGM可否
		ADVANCED,				// 引継ぎ済みか否か
		AGE_AUTHENTICATED,		// 年齢確認済みか否か
		ADVANCED_MAIL,			// 引継ぎ済みメールアドレス
		PROM_A,					// プロモコード:代理店ID
		PROM_P,					// プロモコード:プロモコード種別
		PROM_C,					// プロモコード:プロモコード
		IS13OVER,				// プロモコードで13歳以上確認だったらtrue(iTunes12+以前用)
		SETGOOGLEPASSWORD,		// Googleアカウントのパスワード設定済みか否か
		FIRST_CHARACTER,		// バトル前に決めた1番目のキャラ
		SECOND_CHARACTER,		// バトル前に決めた2番目のキャラ ※バトル開始時に工藤と変更される可能性がある
		ADVICE_CHARACTER_FACE_ID,// 意見CSVを使って吹き出しに表示させる游戯以外のキャラ
		GC_SIGNEDIN,			// ゲームセンターにログインしたら立てるフラグ
		EFFECT_HIQUALITY,		// エフェクトの描画負荷を軽減させるためのフラグ
		MAX_NUM					// 設定数
	}
	
	/// <summary>
	/// Prepended to every key; changing it makes all previously saved settings read as defaults.
	/// </summary>
	public static readonly string SETTINGS_PREFIX = "SETTINGS_";

	protected override void Initialize () {
		DontDestroyOnLoad(gameObject);

		Native.RequestCheckReferrerSendToAppBrowser ();
	}

	//## Gettersetter
	public bool SEEnabled {
		// Defaults to on, and any stored value other than 1 reads as off. Unlike the helpers, this
		// setter does not call PlayerPrefs.Save, so the value is written only when PlayerPrefs is
		// saved elsewhere or on quit.
		get {return (PlayerPrefs.GetInt(SETTINGS_PREFIX + SETTING_KEY.SE.ToString(), 1) != 1) ? false : true;}
		set {PlayerPrefs.SetInt	(SETTINGS_PREFIX + SETTING_KEY.SE.ToString(), (value == false) ? 0 : 1);}
	}
	
	public bool BGMEnabled {
		get {return GetBool(SETTING_KEY.BGM, true);}
		set {SetBool(SETTING_KEY.BGM, value);}
	}
	
	public bool IsAdvanced {
		get {return GetBool(SETTING_KEY.ADVANCED, false);}
		set {SetBool(SETTING_KEY.ADVANCED, value);}
	}
	
	public bool IsSetGooglePassword {
		get {return GetBool(SETTING_KEY.SETGOOGLEPASSWORD, false);}
		set {SetBool(SETTING_KEY.SETGOOGLEPASSWORD, value);}
	}

	public string AdvancedUserMail {
		get { return GetString(SETTING_KEY.ADVANCED_MAIL, string.Empty); }
		set { SetString(SETTING_KEY.ADVANCED_MAIL, value); }
	}
	public bool IsHighQualityEffect {
		get { return GetBool(SETTING_KEY.EFFECT_HIQUALITY, true); }
		set { SetBool(SETTING_KEY.EFFECT_HIQUALITY, value); }
	}
	public string PromA {
		get {return GetString(SETTING_KEY.PROM_A, string.Empty);}
		set {SetString(SETTING_KEY.PROM_A, value);}
	}
	
	public string PromP {
		get {return GetString(SETTING_KEY.PROM_P, string.Empty);}
		set {SetString(SETTING_KEY.PROM_P, value);}
	}
	
	public string PromC {
		get {return GetString(SETTING_KEY.PROM_C, string.Empty);}
		set {SetString(SETTING_KEY.PROM_C, value);}
	}

	public int FirstCharacterId {
		get { return GetInt(SETTING_KEY.FIRST_CHARACTER, -2); }
		set { SetInt(SETTING_KEY.FIRST_CHARACTER, value); }
	}

	public int SecondCharacterId {
		get { return GetInt(SETTING_KEY.SECOND_CHARACTER, -3); }
		set { SetInt(SETTING_KEY.SECOND_CHARACTER, value); }
	}

	public int AdviceCharacterFaceID {
		get { return GetInt(SETTING_KEY.ADVICE_CHARACTER_FACE_ID, -1); }
		set { SetInt(SETTING_KEY.ADVICE_CHARACTER_FACE_ID, value); }
	}

	/// <summary>
	/// Expects exactly three colon-separated parts: "x:y:z" sets PromA to x, PromP to y and PromC
	/// to z. Any other part count leaves all three unchanged, and a null string throws at Split.
	/// </summary>
	public void SetPromotionCode(string prom){
		Debug.Log(prom);
		string[] tmp = prom.Split(':');
		
		if(tmp.Length == 3) {
			PromA = tmp[0];
			PromP = tmp[1];
			PromC = tmp[2];
		}
	}

	public bool IsGameCenterSignedin {
		get { return GetBool (SETTING_KEY.GC_SIGNEDIN, false); }
		set { SetBool (SETTING_KEY.GC_SIGNEDIN, value); }
	}
	
	//## get
	private bool GetBool(SETTING_KEY key, bool defaultValue) {
		// Because of this check, an absent key returns defaultValue directly, and the GetInt
		// fallback below is never used.
		if(!PlayerPrefs.HasKey(SETTINGS_PREFIX + key.ToString())) {
			return defaultValue;
		}
		// Only a stored 1 reads as true, whatever the default.
		return (PlayerPrefs.GetInt(SETTINGS_PREFIX + key.ToString(), (defaultValue == false) ? 0 : 1) != 1) ? false : true;
	}
	
	//## set
	private void SetBool(SETTING_KEY key, bool inputValue) {
		PlayerPrefs.SetInt(SETTINGS_PREFIX + key.ToString(), (inputValue == false) ? 0 : 1);
		// Each write is saved to disk immediately instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}

	//## get
	private string GetString(SETTING_KEY key, string defaultValue) {
		if(!PlayerPrefs.HasKey(SETTINGS_PREFIX + key.ToString())) {
			return defaultValue;
		}
		return PlayerPrefs.GetString(SETTINGS_PREFIX + key.ToString());
	}
	
	//## set
	private void SetString(SETTING_KEY key, string inputValue) {
		PlayerPrefs.SetString(SETTINGS_PREFIX + key.ToString(), inputValue);
		PlayerPrefs.Save();
	}

	//## get
	private int GetInt(SETTING_KEY key, int defaultValue) {
		if(!PlayerPrefs.HasKey(SETTINGS_PREFIX + key.ToString())) {
			return defaultValue;
		}
		return PlayerPrefs.GetInt(SETTINGS_PREFIX + key.ToString(), defaultValue);
	}

	//## set
	private void SetInt(SETTING_KEY key, int inputValue) {
		PlayerPrefs.SetInt(SETTINGS_PREFIX + key.ToString(), inputValue);
		PlayerPrefs.Save();
	}
}
