/*
 * Gives the same meteor damage and heal behaviour as the fixed-path meteor storm, but the hit
 * effect and numeric parameters come from the asset map. PrepareAssets registers the hit asset
 * under EFFECT_PATH and reads the attack and splash radii from the parameter asset. Those values
 * then back the BULLET_ATTACK_RADIUS and SPLASH_ATTACK_RADIUS overrides. OnDestroy unloads the
 * registered effect.
 */
using UnityEngine;
using System.Collections;

public class SlingSkill_MeteorStormHeal : SlingSkill_Blade
{
	//メテオのエフェクトと回復エフェクトで別れているので直接定義してオーバーライドしました。
	SlingSkillParameter m_parameter; 
	EffectBase effect;
	protected virtual string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/fire_Meteor_Heal"; } }
	/// <summary>
	/// Defaults that stay in effect unless PrepareAssets gets through all its checks.
	/// </summary>
	private float attackRadiusValue = 0.4f;
	private float splashAttackRadiusValue = 2.5f;

	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }	
	}

	/// <summary>
	/// Returns false if the hit asset is missing, if registration fails, or if the parameter asset
	/// is missing; only a registration failure calls UnprepareAssets. The radii are overwritten
	/// only after all three checks pass, so any failure leaves 0.4 and 2.5.
	/// </summary>
	public override bool PrepareAssets()
	{  
		GameObject hitAsset = AssetMap.GetAsset<GameObject>(hitKey);
		m_parameter = AssetMap.GetAsset<SlingSkillParameter>(parameterKey);
		if(null == hitAsset)
		{
			return false;
		}
		if (!Singleton<EffectManager>.I.RegisterEffect(hitAsset, EFFECT_PATH, 5))
		{
			UnprepareAssets();
			return false;
		}
		if (null == m_parameter)
		{
			return false;
		}

		ATTACK_RADIUS_VALUE = m_parameter.GetFloatParam ("ATTACK_RADIUS");
		SPLASH_ATTACK_RADIUS_VALUE = m_parameter.GetFloatParam ("SPLASH_ATTACK_RADIUS");
		return true;
	}
	
	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
		effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, hit_pos);
	}
	protected override void GiveDamage(System.Collections.Generic.IEnumerable<StageObjectBase> hitEnemies)
	{
		foreach (StageObjectBase enemy in hitEnemies)
		{
			StartCoroutine(DamageImpl(enemy));
		}
	}
	
	protected override void GivePower(System.Collections.Generic.IEnumerable<StageObjectBase> hitFriends)
	{
		foreach (StageObjectBase friend in hitFriends)
		{
			StartCoroutine(PowerImpl(friend));
		}
	}
	
	IEnumerator PowerImpl(StageObjectBase friend)
	{
		yield return new WaitForSeconds(0.02f);
		
		CharacterBase chara = friend.GetComponent<CharacterBase>();
		// The heal is MaxHP times rate, rounded, e.g. 0.15 × 333 = 49.95 heals 50.
		float rate = (float)User.WeaponControl.Parameter.Skills[0].rate;
		RecoverOperation recover = chara.CreateRecoverOperation(Mathf.RoundToInt(chara.Status.MaxHP * rate));
		chara.Operator.ExecuteOperations(recover);
	}
	
	IEnumerator DamageImpl(StageObjectBase enemy)
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Metor);
		++dcn;
		yield return new WaitForSeconds(0.02f);
		int attackPower = Mathf.RoundToInt(GetAttackPower());
		
		int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
		Operation damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower,GetAttribute());
		
		// Up to eight strikes 0.15 s apart, stopping once the enemy is destroyed or dead. dcn
		// stays raised until the loop ends.
		for (int i = 0; i < 8; ++i)
		{
			if (null == enemy || enemy.IsDead)
			{
				break;
			}	
			enemy.Operator.ExecuteOperations(damage);
			yield return new WaitForSeconds(0.15f);
		}
		--dcn;
	}
	private void OnDestroy()
	{
		if (null != Singleton<EffectManager>.I)
		{
			Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH, false);
		}
	}
	/// <summary>
	/// AssetMap keys for the parameter and hit assets. They are virtual, so a subclass can point at
	/// other entries.
	/// </summary>
	protected virtual string parameterKey { get { return "Param"; } }
	protected virtual string hitKey { get { return "Hit"; } }

	protected override float BULLET_ATTACK_RADIUS
	{
		get { return ATTACK_RADIUS_VALUE; }
	}

	protected float ATTACK_RADIUS_VALUE {
		get {
			return attackRadiusValue;
		}
		set {
			attackRadiusValue = value;
		}
	}
	
	protected override float SPLASH_ATTACK_RADIUS
	{
		get { return SPLASH_ATTACK_RADIUS_VALUE; }
	}

	protected float SPLASH_ATTACK_RADIUS_VALUE {
		get {
			return splashAttackRadiusValue;
		}
		set {
			splashAttackRadiusValue = value;
		}
	}
}
