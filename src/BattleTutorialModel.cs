using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleTutorialModel
{
	public int id;
	public int showPoint;
	public List<string> msg;
	public List<string> imgPath;
	public int imgVersion;
	public string evPath;
	public int evVersion;
	public int phaseNo;
	public int exPhaseLevel;
	public bool onlyOnce;

	/// <summary>
	/// The battle moment the help is shown at, as the server numbers it.
	/// </summary>
	public BattleTutorialPoint tutorialShowPoint
	{
		get { return (BattleTutorialPoint)showPoint; }
	}

	public bool IsOnlyOnce()
	{
		return onlyOnce;
	}

	/// <summary>
	/// Helps for events outside a turn's setup (a failed protection, a lost battle) open at once.
	/// </summary>
	public bool ShowImmedietely()
	{
		return tutorialShowPoint == BattleTutorialPoint.FailedProtectNPC || tutorialShowPoint == BattleTutorialPoint.DefeatBattle;
	}

	string SaveKey
	{
		get { return "ssbbth" + id; }
	}

	/// <summary>
	/// Records a one-time help as read.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetInt(SaveKey, 1);
	}

	public bool IsSaved()
	{
		return PlayerPrefs.GetInt(SaveKey, 0) == 1;
	}
}
