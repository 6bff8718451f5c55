/*
 * Charges a burst while the sling is held and, on release, damages each living opponent that is
 * active in the hierarchy and inside a sphere around the user, with radius and damage set by how
 * long the charge lasted. Pull stores the start time and attaches the charge effect to the user.
 * Update turns the elapsed time into the charge gauge. Shoot ends the charge through Cancel, picks
 * a tier, plays that tier's burst at the user and applies damage. Pull must run before Shoot,
 * because the charge time is measured from the time Pull stored.
 */
using UnityEngine;
using System.Linq;

public class SlingSkill_CosmicBurst : SlingSkillBase
{
	/// <summary>
	/// Serves both as the threshold for the largest tier and as the divisor that turns charge time
	/// into gauge fill, so the gauge reads 1 at 3 s.
	/// </summary>
	private const float CHARGE_MAX_TIME = 3f;
	private const float CHARGE_MAX_RADIUS = 6f;

	/// <summary>
	/// Set by Pull and cleared by Cancel; Update reads it to choose between the live gauge value
	/// and zero.
	/// </summary>
	private bool _pulling;
	private float _pullingStartTime;

	private const string EFFECT_CHARGE_PATH = "Effects/Sling_Skill/prefab/CosmicBurst/CosmicBurst_Charge";
	private const string EFFECT_BURST_LARGE_PATH = "Effects/Sling_Skill/prefab/CosmicBurst/CosmicBurst_Burst_Large";
	private const string EFFECT_BURST_MIDDLE_PATH = "Effects/Sling_Skill/prefab/CosmicBurst/CosmicBurst_Burst_Middle";
	private const string EFFECT_BURST_SMALL_PATH = "Effects/Sling_Skill/prefab/CosmicBurst/CosmicBurst_Burst_Small";

	public override SKILL_LAUNCH_TYPE LaunchType
	{
		get
		{
			return SKILL_LAUNCH_TYPE.CHARGE_BONUS;
		}
	}

	public override SKILL_EFFECT_TYPE EffectType
	{
		get
		{
			return SKILL_EFFECT_TYPE.DAMAGE;
		}
	}

	public override string EFFECT_WORLD_PATH
	{
		get
		{
			return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01";
		}
	}

	public override bool UseCustomPullSE
	{
		get
		{
			return true;
		}
	}

	public override bool UseCustomReleaseSE
	{
		get
		{
			return true;
		}
	}

	protected override void LoadEffect()
	{
		Singleton<EffectManager>.I.LoadEffect(EFFECT_CHARGE_PATH, 1);
		Singleton<EffectManager>.I.LoadEffect(EFFECT_BURST_LARGE_PATH, 1);
		Singleton<EffectManager>.I.LoadEffect(EFFECT_BURST_MIDDLE_PATH, 1);
		Singleton<EffectManager>.I.LoadEffect(EFFECT_BURST_SMALL_PATH, 1);
	}

	public override ICurve Curve
	{
		get { return null; }
	}

	public override bool DontFinishSlingSkill
	{
		get { return false; }
	}

	public override bool ShowEndPoint
	{
		get { return false; }
	}

	public override void Pull()
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Pull_Cosmic);
		_pulling = true;
		_pullingStartTime = Time.time;
		// The charge effect is stopped, parented to the user at local zero and then played, so it
		// follows the user while the sling is held.
		chargeEffect = Singleton<EffectManager>.I.CreateEffect(EFFECT_CHARGE_PATH);
		chargeEffect.Stop();
		chargeEffect.CacheTrans.parent = User.transform;
		chargeEffect.CacheTrans.localPosition = Vector3.zero;
		chargeEffect.Play();
	}

	private EffectBase chargeEffect;

	/// <summary>
	/// ここでスキル使用者中心の球形範囲にダメージを与える。
	/// </summary>
	public override void Shoot(ICurve curve, int? randomSeed)
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Release_Cosmic);
		// Cancel clears _pulling and destroys the charge effect but leaves _pullingStartTime
		// alone, so the charge time below is still measured from Pull.
		Cancel();

		float chargeTime = Time.time - _pullingStartTime;

		// Base powers are rounded once and then rounded again after tier scaling; for example,
		// attack 100 with a 2.0 s charge lands in the middle tier and gives radius 4 and power 90.
		int attackPower = Mathf.RoundToInt(GetAttackPower());
		int attrAttackPower = Mathf.RoundToInt(GetAttrAttackPower());
		EffectBase effect;
		float radius;
		// Under 1.5 s gives the small tier (radius 2, 80% power), under 3 s the middle tier
		// (radius 4, 90%), and anything longer the large tier at full power with radius 6.
		if (chargeTime < 1.5f)
		{
			effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_BURST_SMALL_PATH);
			radius = 2f;
			attackPower = Mathf.RoundToInt(attackPower * 0.8f);
			attrAttackPower = Mathf.RoundToInt(attrAttackPower * 0.8f);
		}
		else if (chargeTime < CHARGE_MAX_TIME)
		{
			effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_BURST_MIDDLE_PATH);
			radius = 4f;
			attackPower = Mathf.RoundToInt(attackPower * 0.9f);
			attrAttackPower = Mathf.RoundToInt(attrAttackPower * 0.9f);
		}
		else
		{
			effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_BURST_LARGE_PATH);
			radius = CHARGE_MAX_RADIUS;
		}

		effect.Stop();
		effect.CacheTrans.position = User.CacheTrans.position;
		effect.Play();

		var sphere = new Sphere
		{
			center = this.User.CacheTrans.position,
			radius = radius,
		};
		// Keeps the last burst sphere so OnDrawGizmos can draw it in the editor.
		gizmo = sphere;

		var hitObjects = sphere.StageObjectsIntersectsWith().Existing().Alive().ToArray();
		// Only opponents of the user that are still active in the hierarchy take damage, after
		// existing and alive filtering.
		var opponents = hitObjects.Opponents(User).Where(stageObj => stageObj.gameObject.activeInHierarchy).ToArray();
		foreach (var obj in opponents)
		{
			var operation = CreateSkillDamageOperation(obj, attackPower, attrAttackPower, GetAttribute(), null);
			
			obj.Operator.ExecuteOperations(operation);
		}
	}

	public override void Cancel()
	{
		_pulling = false;
		Singleton<EffectManager>.I.DestroyEffect(chargeEffect);
	}

	public override void Finish()
	{
		Cancel();
	}

	private void Update()
	{
		if (_pulling)
		{
			// The ratio is not clamped here: 1.5 s gives 0.5, and holding for 4.5 s passes 1.5.
			UpdateChargeGauge((Time.time - _pullingStartTime) / CHARGE_MAX_TIME, false);
		}
		else
		{
			UpdateChargeGauge(0f, false);
		}
	}

	private Sphere gizmo;
	private void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(gizmo.center, gizmo.radius);
	}
}
