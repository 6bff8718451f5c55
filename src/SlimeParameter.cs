/*
 * Slime parameters that add a scale vector, set to one on each axis by default.
 */
using UnityEngine;

public class SlimeParameter : MonsterParameter
{
	/* 大きさ */
	public Vector3 Scale = Vector3.one;
}
