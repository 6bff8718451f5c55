/*
 * Golem tuning: bounds on the falling-stone count, stone range and toughness, a fixed stone hit
 * radius of 1, and exhaustion damage values.
 */
using UnityEngine;

public class GolemParameter : MonsterParameter
{
	/* 落ちてくる石の個数 */
	public int MinStoneNum;
	public int MaxStoneNum;
	
	/* 十分にスリングスキルを工夫すれば回避できる範囲 */
	public int MaxStoneRange;
	
	/* 石のHP */
	public int StoneHP;
	public int StoneDefense;
	
	public float StoneHitRadius {
		get {
			return 1.0f;
		}
	}
	
	/* 疲労後、 */
	public int ExhaustionDamageLimit = 100;
	public int ExhaustionBonusDamage = 100;
}
