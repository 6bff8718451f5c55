/*
 * A list of head names stored as an asset and loaded from Resources.
 */
using UnityEngine;

public class DebugHeadList : ScriptableObject
{
	public string[] HeadNames;
	public static DebugHeadList LoadInstance()
	{
		return (DebugHeadList)Resources.Load("Data/Debug/DebugHeadList", typeof(DebugHeadList));
	}

}
