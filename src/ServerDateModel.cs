/*
 * Estimates server time without asking the server again. The constructor stores a server Unix
 * time, and Updated records the device's UTC time at that moment. CurrentUnixTime adds the device
 * seconds elapsed since then. If Updated has not been called, CurrentUnixTime logs an error and
 * returns int.MinValue.
 */
using System;
using UnityEngine;

[Serializable]
public class ServerDateModel
{
	// CheckUpに戻ってきた際の「0時チェック」のためサーバーから受け取るUnixTime
	private int serverUnixTime = int.MaxValue;
	// 受け取った時間(ServerUnixTime)がどの時点のものか
	private DateTime lastUpdatedDeviceDateTime = DateTime.MinValue;

	public ServerDateModel(int serverUnixTime)
	{
		this.serverUnixTime = serverUnixTime;
	}

	/// <summary>
	/// サーバー時間更新した時。
	/// </summary>
	public void Updated()
	{
		lastUpdatedDeviceDateTime = GetCurrentDeviceTime();
	}

	/// <summary>
	/// 現在のサーバーUnixTime取得
	/// </summary>
	/// <returns></returns>
	public int CurrentUnixTime()
	{
		if ( lastUpdatedDeviceDateTime.Equals( DateTime.MinValue ) ) {
			Debug.LogError( "[ServerDateModel] please call Updated() before." );
			return int.MinValue;
		}
		// Example: a stored time of 1000 read 90.7 device seconds later gives 1000 + 90 = 1090.
		// The cast drops fractions, and a device clock set backwards lowers the result.
		var elapsedSeconds = ( int )( GetCurrentDeviceTime() - lastUpdatedDeviceDateTime ).TotalSeconds;
		return serverUnixTime + elapsedSeconds;
	}

	/// <summary>
	/// 比較日(引数)が現在時刻の何秒後にあたるか取得。
	/// </summary>
	/// <returns></returns>
	public int ElapsedSeconds(int basisUnixTime)
	{
		return basisUnixTime - CurrentUnixTime();
	}

	//サーバー時間から経過した秒数を計測するためのデバイス上のユニバーサルな時間(世界中どこの時刻でもない絶対時刻)
	private DateTime GetCurrentDeviceTime()
	{
		return DateTime.Now.ToUniversalTime();
	}
}
