/*
 * A blade-type sling skill that, where the shot lands, spawns a ground explosion plus a lightning
 * beam object that keeps damaging whatever stays in contact with it for BEAM_TIME seconds. Shoot
 * records the start time and increments shoot_num, and the beam controller's end callback
 * decrements it. While shoot_num is nonzero, pulling is disabled and the skill is kept from
 * finishing. During that time Update fills the charge gauge from the time since the shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SlingSkill_LightningBigBang : SlingSkill_Blade
{
	/// <summary>
	/// Loaded once in LoadEffect through Resources.Load and instantiated anew for each ground hit.
	/// </summary>
	UnityEngine.Object beam_prefab;

	readonly float BEAM_TIME = 3.0f;
	readonly string GROUND_HIT_EFFECT_PATH = "Effects/Sling_Skill/prefab/Lightning_BigBang";
	readonly string BEAM_OBJECT_PATH = "Effects/Sling_Skill/prefab/Lightning_cross";

	public override string EFFECT_WORLD_PATH
	{
		get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
	}

	protected override void LoadEffect()
	{
		Singleton<EffectManager>.I.LoadEffect(GROUND_HIT_EFFECT_PATH, 5);
		beam_prefab = Resources.Load(BEAM_OBJECT_PATH, typeof(GameObject));
		base.LoadEffect();
	}

	public override bool DontFinishSlingSkill
	{
		get
		{
			return (0 < shoot_num);
		}
	}

	public override bool IsPullEnable()
	{
		return (0 == shoot_num);
	}
	
	public override SKILL_LAUNCH_TYPE LaunchType
	{
		get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; }
	}

	float m_shootStartTime;
	int shoot_num;
	
	public override void Shoot(ICurve curve, int? randomSeed)
	{
		m_shootStartTime = Time.time;
		++shoot_num;
		base.Shoot(curve, randomSeed);
	}

	protected override void CreateHitGroundEffect(Vector3 hit_pos)
	{
		// Y is forced to 0, so the explosion and the beam sit on the ground plane whatever height
		// the hit reported.
		Vector3 flat_hit_pos = new Vector3(hit_pos.x, 0.0f, hit_pos.z);

		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Lightningcross);
		Singleton<EffectManager>.I.CreateEffect(GROUND_HIT_EFFECT_PATH, flat_hit_pos);
		
		// The method returns at the first missing piece: the instance, its bullet component, or
		// its beam controller.
		GameObject effect = Instantiate(beam_prefab) as GameObject;
		if (null == effect)
		{
			return;
		}
		
		SlingSkillBullet bullet = effect.GetComponent<SlingSkillBullet>();
		if (null == bullet)
		{
			return;
		}
		bullet.UseCollisionStay = true;
		bullet.transform.position = flat_hit_pos;

		// Each beam contact deals half the base values, e.g. 25 / 2 = 12.5, which Mathf.RoundToInt
		// rounds to the even 12.
		int attackPower = Mathf.RoundToInt(GetAttackPower()/2);

		int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower()/2);
		// Maps each target Id to the frame of its last damaging contact. It is local to this one
		// beam, so separate beams track hits independently.
		Dictionary<int, int> hit_object_dict = new Dictionary<int, int>();
		bullet.OnCollidedEvent = delegate(StageObjectBase target) {			
			
			bullet.Clear();

			// キャラの当たり判定の大きさに依存するのは好ましくないので
			// 一定フレーム数をあけてから再度判定するようにしました
			if(hit_object_dict.ContainsKey(target.Id))
			{
				// A target is damaged again only when more than 10 frames have passed, e.g. after
				// a hit at frame 100, frames up to 110 are ignored and frame 111 deals damage.
				if(Mathf.Abs(hit_object_dict[target.Id] - Time.frameCount) > 10)
				{
					hit_object_dict[target.Id] = Time.frameCount;
				}
				else
				{
					return;
				}
			}
			else
			{
				hit_object_dict[target.Id] = Time.frameCount;
			}


			Operation damageOp = CreateSkillDamageOperation(target, attackPower, attr_attackpower,GetAttribute());
			target.Operator.ExecuteOperations(damageOp);
		};
		
		LightningBeamController controller = bullet.GetComponent<LightningBeamController>();
		if (null == controller)
		{
			return;
		}
		controller.StartBeam(BEAM_TIME, delegate() {
			--shoot_num;
		});
	}

	protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
	{
		// The landing blast itself uses the full rounded attack values, one operation per enemy.
		int attackPower = Mathf.RoundToInt(GetAttackPower());
		foreach (StageObjectBase enemy in hitEnemies)
		{
			Operation damage = CreateSkillDamageOperation(enemy, attackPower, Mathf.RoundToInt(GetAttrAttackPower()),GetAttribute());
			enemy.Operator.ExecuteOperations(damage);
		}
	}

	private void Update()
	{
		DrawCurveAndPull(IsPullEnable());
		if (!IsPullEnable()) {
			// While a beam is active the gauge runs from 0 toward 1 over BEAM_TIME + 0.1 s, e.g.
			// 1.55 s after the shot it reads 0.5.
			UpdateChargeGauge((Time.time - m_shootStartTime) / (BEAM_TIME + 0.1f));
		} else {
			UpdateChargeGauge(1);
		}
	}
	
	private void OnDestroy()
	{
		if (null != Singleton<EffectManager>.I)
		{
			Singleton<EffectManager>.I.UnloadEffect(GROUND_HIT_EFFECT_PATH, false);
		}
	}
}
