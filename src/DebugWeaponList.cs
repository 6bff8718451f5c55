/*
 * A list of weapon names stored as an asset and loaded from Resources.
 */
using UnityEngine;

public class DebugWeaponList : ScriptableObject
{
	public string[] WeaponNames;
	public static DebugWeaponList LoadInstance()
	{
		return (DebugWeaponList)Resources.Load("Data/Debug/DebugWeaponList", typeof(DebugWeaponList));
	}

}
