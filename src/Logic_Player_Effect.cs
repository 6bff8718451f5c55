/*
 * Drives a player's visual effects on top of the character effect base. Init wraps looping effects
 * in EffectSession objects, and the lance trail is picked by weapon rarity. UniqueEffects lists
 * every path the player may use. The shield and angel power are tracked by fields whose non-null
 * value means active, so their Begin methods refuse a second instance. The remaining methods spawn
 * one-shot or caller-held effects, choosing paths by weapon EffectLevel or Rarity. EffectSession,
 * at the end, holds at most one running instance per path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/Logic/Player/Effect")]
public class Logic_Player_Effect : Logic_Character_Effect
{
	/// <summary>
	/// These sessions are null until Init runs, so BeginRunEffects and EndRunEffects need Init
	/// first.
	/// </summary>
	public EffectSession RunTrail { get; private set; }
	public EffectSession WeaponTrail { get; private set; }
	public EffectSession AttackWaitingDust { get; private set; }
	public EffectSession RunningDust { get; private set; }
	public EffectSession BladePulling { get; private set; }
	public EffectSession LanceCharge { get; private set; }
	public EffectSession LanceTipParticles { get; private set; }
	public EffectSession LanceHandParticles { get; private set; }
	public EffectSession LanceHandLoopParticles { get; private set; }
	public EffectSession RodPulling { get; private set; }

	/// <summary>
	/// Stays set through the shrink tween started by EndSphereShield and is cleared only when that
	/// tween completes, so IsSphereShieldUnfolded is still true while the shield shrinks.
	/// </summary>
	EffectBase _sphereShield;
	EffectBase _angelPower;
	/// <summary>
	/// Captured when the shield begins and written back after the shrink, leaving the instance at
	/// its original scale.
	/// </summary>
	Vector3 _sphereShieldScale;

	/// <summary>
	/// The cast assumes the base owner is a Player; any other owner throws InvalidCastException.
	/// </summary>
	public Player Owner { get { return (Player)base.Owner; } }

	EffectBase m_SlingEffect;
	public EffectBase SlingEffect { get { return m_SlingEffect; } }

	EffectBase m_IdleEffect;
	public EffectBase IdleEffect { get { return m_IdleEffect; } }

	/// <summary>
	/// プレイヤーがシールドを展開中かどうか。
	/// </summary>
	public bool IsSphereShieldUnfolded { get { return _sphereShield != null; } }

	/// <summary>
	/// エンジェルパワーの継続
	/// </summary>
	public bool IsAngelPowerNotEnded { get { return _angelPower != null; } }


	override public void Init(CharacterParameter chara)
	{
		base.Init(chara);

		// A session only stores its path; nothing is spawned until Begin is called.
		RunTrail = new EffectSession(this, Parameter.Player_RunTrail);
		WeaponTrail = new EffectSession(this, Parameter.Player_WeaponTrail);
		AttackWaitingDust = new EffectSession(this, Parameter.Player_AttackWaitingDust);
		RunningDust = new EffectSession(this, Parameter.Player_RunningDust);
		BladePulling = new EffectSession(this, Parameter.SlingSkill_BladePulling);
		LanceTipParticles = new EffectSession(this, Parameter.SlingSkill_LanceTipParticles);
		LanceHandParticles = new EffectSession(this, Parameter.SlingSkill_LanceHandParticles);
		LanceHandLoopParticles = new EffectSession(this, Parameter.SlingSkill_LanceHandParticles_Loop);
		RodPulling = new EffectSession(this, Parameter.SlingSkill_RodPulling);
		LanceCharge = new EffectSession(this, Parameter.Player_LanceCharge);

		// A and S map to Run2, SS and LE to Run3, and any other rarity to Run1. LanceHitEffect
		// uses the same mapping for hits.
		switch (Owner.WeaponControl.Parameter.Rarity) {
			case RARITY_TYPE.A:
			case RARITY_TYPE.S:
				LanceTrail = new EffectSession(this, Parameter.Player_Lance_Run2);
				break;
			case RARITY_TYPE.SS:
			case RARITY_TYPE.LE:
				LanceTrail = new EffectSession(this, Parameter.Player_Lance_Run3);
				break;
			default:
				LanceTrail = new EffectSession(this, Parameter.Player_Lance_Run1);
				break;
		}
	}

	override public string RunEffect { get { return Parameter.PLayer_Run; } }

	/// <summary>
	/// The owner's move effect path is prefixed with "Effects/".
	/// </summary>
	public string MoveEffect { get { return "Effects/" + Owner.Parameter.MoveEffectPath; } }

	/// <summary>
	/// The fourteen sling-skill paths inside the loop are each yielded ten times, giving 140
	/// entries. Every other path appears once, and RodPulling appears again after the loop.
	/// </summary>
	override protected IEnumerable<string> UniqueEffects
	{
		get
		{
			yield return RunEffect;
			yield return MoveEffect;

			yield return Parameter.Player_RunTrail;
			yield return Parameter.Player_AttackWaitingDust;
			yield return Parameter.Player_RunningDust;
			yield return Parameter.Player_SphereShield;
			yield return Parameter.Player_SphereShieldDestroy;
			yield return Parameter.Player_Squash;
			yield return Parameter.Player_Unsquash;
			yield return Parameter.Player_WeaponTrail;

			for(int i = 0; i < 10; i++) {
				yield return Parameter.SlingSkill_BladeBullet;
				yield return Parameter.SlingSkill_BladeBulletExplosion;
				yield return Parameter.SlingSkill_BladeBulletSmallExplosion;
				yield return Parameter.SlingSkill_StickyBombSticking;
				yield return Parameter.SlingSkill_StickyBombExplosion;
				yield return Parameter.SlingSkill_StickyBombMisfire;
				yield return Parameter.SlingSkill_GloveBullet;
				yield return Parameter.SlingSkill_GloveBulletExplosion;
				yield return Parameter.SlingSkill_RodDamageBullet;
				yield return Parameter.SlingSkill_RodRecoveryBullet;
				yield return Parameter.SlingSkill_RodBulletDamage;
				yield return Parameter.SlingSkill_RodBulletRecovery;
				yield return Parameter.SlingSkill_RodBulletMisfire;
				yield return Parameter.SlingSkill_RodPulling;
			}
			yield return Parameter.SlingSkill_BladePulling;
			yield return Parameter.SlingSkill_LanceTipParticles;
			yield return Parameter.SlingSkill_LanceHandParticles;
			yield return Parameter.SlingSkill_LanceHandParticles_Loop;

			yield return Parameter.Player_BladeAttack_Level1;
			yield return Parameter.Player_BladeAttack_Level2;
			yield return Parameter.Player_BladeAttack_Level3;

			yield return Parameter.Player_BladeHit;
			yield return Parameter.Player_BladeHitMoji;

			yield return Parameter.Player_GloveAttack_Level1;
			yield return Parameter.Player_GloveAttack_Level2;
			yield return Parameter.Player_GloveAttack_Level3;

			yield return Parameter.Player_GloveHit;
			yield return Parameter.Player_GloveHitMoji;

			yield return Parameter.Player_HammerAttack_Level1;
			yield return Parameter.Player_HammerAttack_Level2;
			yield return Parameter.Player_HammerAttack_Level3;

			yield return Parameter.Player_HammerHit;
			yield return Parameter.Player_HammerHitMoji;

			yield return Parameter.Player_Rod_Level1;
			yield return Parameter.Player_Rod_Level2;
			yield return Parameter.Player_Rod_Level3;

			yield return Parameter.Player_Lance_Run1;
			yield return Parameter.Player_Lance_Run2;
			yield return Parameter.Player_Lance_Run3;
			yield return Parameter.Player_Lance_Hit1;
			yield return Parameter.Player_Lance_Hit2;
			yield return Parameter.Player_Lance_Hit3;
			yield return Parameter.Player_LanceCharge;

			yield return Parameter.Player_RubberHit;
		}
	}

	public void SquashEffect()
	{
		ActivateEffectOneShot(Parameter.Player_Squash);
	}

	public void UnsquashEffect()
	{
		ActivateEffectOneShot(Parameter.Player_Unsquash);
	}

	public void LanceHitEffect(Vector3 position, Quaternion rotation)
	{
		EffectBase effect = null;

		switch (Owner.WeaponControl.Parameter.Rarity) {
			case RARITY_TYPE.A:
			case RARITY_TYPE.S:
				effect = ActivateEffect(Parameter.Player_Lance_Hit2, position, true);
				break;
			case RARITY_TYPE.SS:
			case RARITY_TYPE.LE:
				effect = ActivateEffect(Parameter.Player_Lance_Hit3, position, true);
				break;
			default:
				effect =  ActivateEffect(Parameter.Player_Lance_Hit1, position, true);
				break;
		}

		// The rotation is applied after spawning, on whichever level's instance was created.
		effect.transform.rotation = rotation;

	}

	/// <summary>
	/// Percent thresholds: 50 or more gives THREE, 25 or more gives TWO, and anything lower gives
	/// ONE. For example, 30 gives TWO and 24.9 gives ONE.
	/// </summary>
	public static HEALING_EFFECT_LEVEL GetHealingEffectLevel(float percent)
	{
		if (50.0f <= percent) {
			return HEALING_EFFECT_LEVEL.THREE;
		}
		if (25.0f <= percent) {
			return HEALING_EFFECT_LEVEL.TWO;
		}
		return HEALING_EFFECT_LEVEL.ONE;
	}

	/// <summary>
	/// エンジェルパワーエフェクト開始
	/// </summary>
	public EffectBase BeginAngelPower(string path)
	{
		// Returns null while one is active, leaving the existing effect running. Callers must
		// handle a null result.
		if (IsAngelPowerNotEnded) return null;

		_angelPower = ActivateEffect(path, false);
		Chaser chase = _angelPower.GetComponent<Chaser>();
		chase.Chase = 0.3f;
		// The effect chases the owner's hip, using the same settings as the sphere shield.
		chase.Target = Owner.Hip;

		return _angelPower;
	}

	/// <summary>
	/// エンジェルパワーエフェクト終了
	/// </summary>
	public void EndAngelPower()
	{
		if (IsAngelPowerNotEnded == false) return;
		DeactivateEffect(_angelPower);
		// Clearing the field after deactivation lets the next BeginAngelPower start a new
		// instance.
		_angelPower = null;
	}

	/// <summary>
	/// シールドエフェクト開始
	/// </summary>
	public EffectBase BeginSphereShield()
	{
		// Returns null if a shield is already up, including one still shrinking from
		// EndSphereShield.
		if (IsSphereShieldUnfolded) return null;

		EffectBase effect = ActivateEffect(Parameter.Player_SphereShield, false);
		_sphereShield = effect;
		_sphereShieldScale = _sphereShield.transform.localScale;
		Chaser chase = _sphereShield.GetComponent<Chaser>();
		chase.Chase = 0.3f;
		chase.Target = Owner.Hip;

		return effect;
	}

	/// <summary>
	/// シールドとエフェクト終了開始
	/// </summary>
	public void EndSphereShield()
	{
		if (IsSphereShieldUnfolded == false) return;

		// 表示中の生成アニメを殺す
		iTween.StopByName(_sphereShield.gameObject, "endSphereShield");

		// Copied into a local so both callbacks use the scale captured at begin time.
		Vector3 scale = _sphereShieldScale;
		// Shrinks scale from full to zero over 0.6 seconds with elastic easing. On completion it
		// deactivates the shield, restores its scale, clears the field and spawns the destroy
		// effect at the hip.
		iTween.ValueTo(_sphereShield.gameObject, new Hashtable {
			{ "name", "endSphereShield" },
			{ "from", 0f },
			{ "to", 1f },
			{ "onupdate", new Action<float>(t => {
				_sphereShield.transform.localScale = scale * (1.0f - t);
			})},
			{ "oncomplete", new Action(() => {
				DeactivateEffect(_sphereShield);
				_sphereShield.transform.localScale = scale;
				_sphereShield = null;
				ActivateEffectOneShot(Parameter.Player_SphereShieldDestroy, Owner.Hip.position);
			})},
			{ "time", 0.6f }, { "easetype", iTween.EaseType.easeInElastic },
		});
	}

	/// <summary>
	/// シールドエフェクト開始終了まで0.15秒ほど表示し続ける、ダメージを受けた表現
	/// </summary>
	public void DamageSphereShield()
	{
		if (IsSphereShieldUnfolded == false) return;

		// Works on the child named "Transform". Each update jitters it up to 0.15 from centre and
		// dips its scale from 1 to 0.95 at t = 0.5, since sin(π·0.5) = 1, and back to 1 at t = 1.
		Transform shieldTrans = _sphereShield.transform.Find("Transform");
		iTween.ValueTo(_sphereShield.gameObject, new Hashtable {
			{ "from", 0f },
			{ "to", 1f },
			{ "onupdate", new Action<float>(t => {
				shieldTrans.localPosition = UnityEngine.Random.onUnitSphere * UnityEngine.Random.value * 0.15f;
				shieldTrans.localScale = Vector3.one * (0.95f + 0.05f * (1 - Mathf.Sin(Mathf.PI * t)));
			})},
			{ "time", 0.15f }, { "easetype", iTween.EaseType.linear },
		});
	}

	/// <summary>
	/// Assigned in Init from the weapon rarity; null before Init.
	/// </summary>
	public EffectSession LanceTrail { get; private set; }

	public void BladeAttackEffect(Vector3 position)
	{
		string path;
		// Levels 2 and 3 choose their own paths; any other value, including 0 or 1, falls back to
		// Level1.
		switch (Owner.Parameter.WeaponParam.EffectLevel) {
			case 2:
				path = Parameter.Player_BladeAttack_Level2;
				break;
			case 3:
				path = Parameter.Player_BladeAttack_Level3;
				break;
			default:
				path = Parameter.Player_BladeAttack_Level1;
				break;
		}
		ActivateEffectOneShot(path, position);
	}

	public void GloveAttackEffect(Vector3 position)
	{
		string path;
		// Same level mapping as BladeAttackEffect, but a glove attack also always spawns the hit
		// and moji effects at the same position.
		switch (Owner.Parameter.WeaponParam.EffectLevel) {
			case 2:
				path = Parameter.Player_GloveAttack_Level2;
				break;
			case 3:
				path = Parameter.Player_GloveAttack_Level3;
				break;
			default:
				path = Parameter.Player_GloveAttack_Level1;
				break;
		}
		ActivateEffectOneShot(path, position);

		ActivateEffectOneShot(Parameter.Player_GloveHit, position);
		ActivateEffectOneShot(Parameter.Player_GloveHitMoji, position);
	}

	public void HammerAttackEffect(Vector3 position)
	{
		string path;
		// Hammer paths depend on rarity, not EffectLevel: S and SS give Level2, LE gives Level3,
		// anything else gives Level1. The hit effect itself comes from HammerHitEffect.
		switch (Owner.Parameter.WeaponParam.Rarity) {
			case RARITY_TYPE.S:
			case RARITY_TYPE.SS:
			path = Parameter.Player_HammerAttack_Level2;
			break;
			case RARITY_TYPE.LE:
			path = Parameter.Player_HammerAttack_Level3;
			break;
			default:
			path = Parameter.Player_HammerAttack_Level1;
			break;
		}
		ActivateEffectOneShot(path, position);

		ActivateEffectOneShot(Parameter.Player_HammerHitMoji, position);
	}

	public void HammerHitEffect(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.Player_HammerHit, position);
	}

	public void RodEffect(int effectLevel)
	{
		// Spawns the Level1 rod path, refreshes its particles, matches the owner's rotation, and
		// deactivates it after its longest duration through a timer run on the owner.
		EffectBase effect = ActivateEffect(Parameter.Player_Rod_Level1, false);
		effect.RefreshParticles();
		effect.transform.rotation = Owner.CacheTrans.rotation;
		AIUtil.InvokeAfterSeconds(Owner, () => { DeactivateEffect(effect); }, effect.GetMaxDuration());
	}

	public EffectBase ActivateBladeBulletEffect(Vector3 position)
	{
		EffectBase effect = ActivateEffect(Parameter.SlingSkill_BladeBullet, position, false);
		// Each new bullet instance has its SlingSkillBullet cleared before the caller receives it.
		effect.GetComponent<SlingSkillBullet>().Clear();
		return effect;
	}

	public void BladeBulletExplosionEffect(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.SlingSkill_BladeBulletExplosion, position);
	}

	public void BladeBulletSmallExplosionEffect(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.SlingSkill_BladeBulletSmallExplosion, position);
	}

	public EffectBase SticklyBombSticking()
	{
		// The instance is not stored here, so ending it is left to the caller.
		return ActivateEffect(Parameter.SlingSkill_StickyBombSticking, false);
	}

	public void StickyBombExplosion(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.SlingSkill_StickyBombExplosion, position);
	}

	public void StickyBombMisfire(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.SlingSkill_StickyBombMisfire, position);
	}

	public EffectBase ActivateGloveBulletEffect(Vector3 position)
	{
		EffectBase effect = ActivateEffect(Parameter.SlingSkill_GloveBullet, position, false);
		effect.GetComponent<SlingSkillBullet>().Clear();
		return effect;
	}

	public void GloveBulletExplosionEffect(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.SlingSkill_GloveBulletExplosion, position);
	}

	public EffectBase ActivateRodDamageBulletEffect(Vector3 position)
	{
		EffectBase effect = ActivateEffect(Parameter.SlingSkill_RodDamageBullet, position, false);
		effect.GetComponent<SlingSkillBullet>().Clear();
		return effect;
	}

	public EffectBase ActivateRodRecoveryBulletEffect(Vector3 position)
	{
		return ActivateEffect(Parameter.SlingSkill_RodRecoveryBullet, position, false);
	}

	public void RodBulletDamageEffect(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.SlingSkill_RodBulletDamage, position);
	}

	public void RodBulletRecoveryEffect(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.SlingSkill_RodBulletRecovery, position);
	}

	public void RodBulletMisfireEffect(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.SlingSkill_RodBulletMisfire, position);
	}

	public void RubberHit(Vector3 position)
	{
		ActivateEffectOneShot(Parameter.Player_RubberHit, position);
	}

	public void ContinueRecovery()
	{
		ActivateEffectOneShot(Parameter.CONTINUE_RECOVER);
	}

	public void Resurrection(CharacterBase target)
	{
		// Created through EffectManager and parented to the target so it follows them. A failed
		// creation returns null and nothing else happens.
		EffectBase effect = Singleton<EffectManager>.I.CreateEffect(Parameter.Common_Resurrection, target.CacheTrans.position);

		if (effect == null) return;

		effect.CacheTrans.parent = target.CacheTrans;

		float maxDuration = effect.GetMaxDuration();

		// Destroyed through EffectManager after the effect's longest duration, using a timer run
		// on the owner.
		AIUtil.InvokeAfterSeconds(Owner, () => { Singleton<EffectManager>.I.DestroyEffect(effect); }, maxDuration);
		}

	public void BeginRunEffects()
	{
		// Begin returns false if the trail is already running, but the Chaser retarget still
		// applies to the existing instance. The trail follows the hip and the dust follows the
		// root transform.
		RunTrail.Begin();
		RunTrail.EffectInstance.GetComponent<Chaser>().ChangeTarget(Owner.Hip);
		RunningDust.Begin();
		RunningDust.EffectInstance.GetComponent<Chaser>().ChangeTarget(Owner.CacheTrans);
		}

	public void EndRunEffects()
	{
		// Each End does nothing when its session is not running, so calling this twice is
		// harmless.
		RunTrail.End();
		RunningDust.End();
		}

}

/// <summary>
/// Pairs one effect path with at most one live instance on a character effect controller; a
/// non-null instance is what IsRunning reports.
/// </summary>
public class EffectSession
{
	public Logic_Character_Effect Effect { get; private set; }
	public string EffectPath { get; private set; }
	public EffectBase EffectInstance { get; private set; }

	public bool IsRunning { get { return EffectInstance != null; } }

	public EffectSession(Logic_Character_Effect effect, string effectPath)
	{
		Effect = effect;
		EffectPath = effectPath;
		EffectInstance = null;
	}

	/// <summary>
	/// Returns false without spawning when already running. Otherwise it activates the path and
	/// returns true.
	/// </summary>
	public bool Begin()
	{
		if (IsRunning) {
			return false;
		}

		EffectInstance = Effect.ActivateEffect(EffectPath, false);
		return true;
	}

	/// <summary>
	/// Returns true only when it actually deactivated and cleared an instance.
	/// </summary>
	public bool End()
	{
		if (IsRunning) {
			Effect.DeactivateEffect(EffectInstance);
			EffectInstance = null;
			return true;
		} else {
			return false;
		}
	}
}
