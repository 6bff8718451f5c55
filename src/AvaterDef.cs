/*
 * Holds serializable lists of eye and face entries, each with a key and gender; eyes add x and y.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvaterDef : ScriptableObject {
	
	public List<Eye> EyeSet;
	public List<Face> FaseSet;

}

[System.Serializable]
public class Eye {
	public string key;
	public int gender;
	public float x;
	public float y;
}

[System.Serializable]
public class Face {
	public string key;
	public int gender;
}
