/*
 * Base asset type that gives each derived data asset a version number.
 */
using UnityEngine;


public class DataClassBase : ScriptableObject
{
	public int					DATA_VERSION;
}
