/*
 * Mushroom tuning: the attack-cancel bonus, jump attack range, and the count, spread distance (4
 * to 8 by default) and toughness of scattered small mushrooms.
 */
using UnityEngine;

public class MushroomParameter : MonsterParameter
{
	/* 攻撃をキャンセルされた時、与えるエフェクトのダメージボーナス */
	public int AttackCancelBonusDamage;
	
	/* ジャンプ攻撃 */
	public float JumpAttackRange = 8f;
	
	/* ばら撒く小さい毒キノコ */
	public float SmallMushroomMinRange = 4f;
	public float SmallMushroomMaxRange = 8f;
	public int SmallMushroomsPerOneShot = 8;
	
	public int SmallMushroomHP = 100;
	public int SmallMushroomDefense = 1;
}
