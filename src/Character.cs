using System;
using UnityEngine;

/// <summary>
/// One monster placed in a phase: its kind, variation, level offset and where it stands.
/// </summary>
[Serializable]
public class Character
{
	public CHARA_TYPE Monster;
	public int VariationNo;
	public int LevelOffset;
	public Vector3 Position;
	public int Rotation;
}
