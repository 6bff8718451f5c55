/*
 * Dragon tuning: bonus damage after a breath, tail attack reach and arc, and a falling-stone count
 * whose minimum and maximum are both eight.
 */
using UnityEngine;

public class DragonParameter : MonsterParameter
{
	public float BonusDamageAfterBreath = 1000.0f;
	
	/* --- 尻尾攻撃 --- */
	public float TailAttackRange = 6.0f;
	public float TailAttackCentralAngle = 90.0f;
	
	/* 落ちてくる石の個数 */
	public int MinStoneCount { get { return 8;} }
	public int MaxStoneCount { get { return 8; } }
}
