/*
 * Holds one path string per skill sound effect, grouped by skill, and names its character "Skill";
 * Sounds looks up the asset loaded from SE/SkillSEParameter under the key "Skill" and casts it to
 * this type.
 */
using UnityEngine;

public class SkillSEParameter : AssetBundleSEParameter
{
	/// <summary>
	/// These are plain public strings, so any left unset stay null; the base SEParameter.GetClip
	/// warns and returns null for a null or empty path.
	/// </summary>
	public string Skill_Exprosion;

	public string Skill_Phenix_Fly;
	public string Skill_Phenix_Hit;

	public string Skill_Hand_Hit;
	public string Skill_Lightningcross;
	public string Skill_Icicle_edge;

	public string Skill_Tornado;
	public string Skill_Dragon;
	public string SKill_Lightning;
	public string Skill_Claw;

	public string Skill_Burst;
	public string Skill_BombExpose;
	public string Skill_Cure;
	public string Skill_3Way;
	public string Skill_Shuriken;
	public string Skill_Metor;
	public string Skill_Pull_Cosmic;
	public string Skill_Release_Cosmic;
	public string Skill_Pull_MussiveSword;
	public string Skill_Release_MussiveSword;
	public string Skill_Hit_LightningBeam;
	public string Skill_Pull_FireBeam;
	public string Skill_Critical;
	public string Skill_Pull_DarkBeam;

	public string Skill_CountDownDeath_Invoke;		// 発動
	public string Skill_CountDownDeath_Tick;		// カウントダウン
	public string Skill_CountDownDeath_Start;		// カウントダウン開始

	public string Skill_FireThunder_Charge;			// チャージ完了時の音
	public string Skill_FireThunder_ChargeAttack;	// チャージ攻撃の音
	public string Skill_FireThunder_QuickAttack;	// クイック攻撃の音

	public string Skill_Frozen;						// スキル全般の凍結

	public string Skill_Skill_Barrier;				// バリア

	public string Skill_LinkCircle;					// 円環

	public string Skill_LinkLinear;					// 直線
	public string Skill_LinkDiscrete;				// 点在
	public string Skill_LinkSpread;					// 拡散
	public string Skill_LinkStatus;					// 状態変化
	
	public override string CHARA_NAME {get{ return "Skill"; }}
}
