/*
 * Stats for this box gimmick: HP, defense, resistances to brave and sling skills, rarity, and a
 * collider radius that defaults to 0.5.
 */
using UnityEngine;

public class TreatureBoxParameter : GimmickTypeParameter
{
	/* HP */
	public int HP;
	/* 防御力 */
	public int Defense;
	/* ブレイブスキルの耐性 */
	public int BraveSkillResist;
	/* スリングスキルの耐性 */
	public int SlingSkillResist;
	/* レアリティ */
	public int TreatureBoxRarity;
	/* ギミックの当たり判定幅 */
	public float ColliderRadius = 0.5f;
}
