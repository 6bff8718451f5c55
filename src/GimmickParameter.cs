/*
 * Serializable placement records for stage gimmicks (type, variation, position, rotation and level
 * offset), gathered in a ScriptableObject asset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Gimmick
{
	public GIMMICK_TYPE GimmickType;
	public int VariationNo;
	public Vector3 Position;
	public int Rotation;
	public int LevelOffset;
}


public class GimmickParameter : ScriptableObject
{
	public List<Gimmick> GimmickList;
}
