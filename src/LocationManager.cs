/*
 * Acquires the device position through a native Android helper and exposes it together with a
 * status. StartAcquiringLocation runs as a coroutine: it resets the coordinates, marks ACQUIRING,
 * starts native updates and polls once a second. Meanwhile the native side reports back through
 * LocationChanged or LocationUpdateFailed, which set the status on the singleton instance. Callers
 * can yield on IsCompleted to wait until the status leaves ACQUIRING.
 */
using MiniJSON;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;


// Code to Acquire Location
public class LocationManager : Singleton<LocationManager>
{
	#region CONSTANT

	const int time_out_secound = 30;
	const float desiredAccuracyInMeters = 50f;
	#endregion

	// serialized
	#region Member

	[SerializeField] private double		m_Latitude;
	[SerializeField] private double		m_Longitude;

	[SerializeField]
	LocationManager.STATUS	m_CurrentStatus = LocationManager.STATUS.NONE;

	public enum STATUS {
		NONE = -1,
		ACQUIRING,
		TIME_OUT,
		FAILED,
		COMPLETE,
	}
	#endregion

	#region UnityMethods

	#region implemented abstract members of Singleton
	protected override void Initialize ()
	{
	}
	#endregion

	// Use this for initialization
	void Start () {
				
	}
	#endregion

	#region AcquireLocationMethods

	/// <summary>
	/// 現在地の取得を開始する。
	/// <see cref="CurrentStatus"/>で成功かどうかを確認できます。
	/// </summary>
	public IEnumerator StartAcquiringLocation()
	{
		Latitude	= 0;
		Longitude	= 0;
		CurrentStatus	= LocationManager.STATUS.ACQUIRING;

		// ユーザーが位置情報の使用を確認しているか
		if (!Input.location.isEnabledByUser) {
			Debug.LogError("LocationManger\tStatus\tDisable");
			CurrentStatus = LocationManager.STATUS.FAILED;
			yield break;
		}


		Debug.Log ("Location.Start");
		StartLocationUpdate ();

		// Wait until service initializes
		int maxWait = time_out_secound;
		// Polls at most 30 times; a COMPLETE or FAILED set by a native callback ends the wait
		// early.
		while (CurrentStatus == LocationManager.STATUS.ACQUIRING && maxWait > 0) {
			yield return new WaitForSeconds(1);
			maxWait--;
		}

		Debug.Log ("Location.Stop status:"+Input.location.status);
		StopLocationUpdate ();	


		// タイムアウト
		if (maxWait < 1) {
			Debug.LogError("LocationManger\tStatus\tTimeOut");
			CurrentStatus = LocationManager.STATUS.TIME_OUT;
			// 遅延で成功する場合があるが、処理が面倒なので失敗として扱う
			yield break;
		}
		
		// サービスの実行に失敗しました
		if (CurrentStatus == LocationManager.STATUS.FAILED)
		{
			Debug.LogError("LocationManger\tStatus\tFailed");
			yield break;
		}

		CurrentStatus	= LocationManager.STATUS.COMPLETE;
	}

	public YieldInstruction IsCompleted() {
		return this.StartCoroutine(WaitCompleteAcquringLocation());
	}

	IEnumerator WaitCompleteAcquringLocation() {
		// A status of NONE also ends the wait at once, so this only waits once
		// StartAcquiringLocation has begun.
		while (CurrentStatus == LocationManager.STATUS.ACQUIRING)
		{
			yield return new WaitForSeconds(1.0f);
		}
	}

	#endregion

	#region callwithAndroidNative Method

	/// <summary>
	/// 現在のステータス取得codeを返す
	/// </summary>
	public STATUS CurrentStatus {
		get { return m_CurrentStatus; }
		private set { m_CurrentStatus = value; }
	}

	/// <summary>
	/// Latest Latitude.
	/// </summary>
	public double Latitude {
		get { return m_Latitude; }
		private set { m_Latitude = value; }
	}
	/// <summary>
	/// Latest Longitude.
	/// </summary>
	public double Longitude {
		get { return m_Longitude; }
		private set { m_Longitude = value; }
	}
	
	public string GenerateLocationDataHash() {
		// The two values are joined with no separator, e.g. 35.5 and 139.7 give "35.5139.7", and
		// ToString follows the current culture.
		string hashInput = Latitude.ToString()+Longitude.ToString();			

		return MD5.GenerateHash(hashInput);
	}

	public void LocationChanged(string jsonString)
	{
		if (jsonString == null) {
			return;
		}

		LocationDataModel data	= JSONSerializer.Deserialize<LocationDataModel>( jsonString );

		// 変換
		double dLat	= double.Parse(data.lat);
		double dLon	= double.Parse(data.lon);
		
		Singleton<LocationManager>.I.Latitude	= dLat;
		Singleton<LocationManager>.I.Longitude	= dLon;
		Singleton<LocationManager>.I.CurrentStatus	= LocationManager.STATUS.COMPLETE;
	}

	public void LocationUpdateFailed(string jsonString)
	{
		Singleton<LocationManager>.I.CurrentStatus	= LocationManager.STATUS.FAILED;
	}
	
	public static void StartLocationUpdate () {
		// Outside release builds no native update starts, so StartAcquiringLocation keeps waiting
		// until its timeout.
		if (!Property.release) {
			return;
		}
	    AndroidJavaClass  _cls = new AndroidJavaClass( Property.BundleIdentifier+".AppHelper");
	    if( _cls != null ) {
	        _cls.CallStatic("startLocationUpdate");
	    }
	}
	
	public static void StopLocationUpdate () {
		if (!Property.release) {
			return;
		}
	    AndroidJavaClass  _cls = new AndroidJavaClass( Property.BundleIdentifier+".AppHelper");
	    if( _cls != null ) {
	        _cls.CallStatic("stopLocationUpdate");
	    }    
	}
	#endregion
}
