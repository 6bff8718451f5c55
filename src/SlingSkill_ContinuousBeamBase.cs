using System.Linq;
using UnityEngine;

/// <summary>
/// Beam that stays on while the player keeps pulling. It runs from the user along its facing up to
/// the first living enemy in its way and hits that enemy once every DAMAGE_INTERVAL seconds;
/// releasing ends it. Subclasses load the beam and hit effects in LoadEffect.
/// </summary>
public abstract class SlingSkill_ContinuousBeamBase : SlingSkillBase
{
	protected const float DAMAGE_INTERVAL = 0.25f;
	protected const float BEAM_RADIUS = 0.5f;
	protected const float BEAM_LENGTH = 15f;

	protected EffectBase _beamEffect;
	protected EffectBase _hitEffect;
	protected ContinuousBeamController _beamController;

	private bool _pulling;
	private float _nextDamageTime;

	/// <summary>
	/// Effect paths a subclass loads in LoadEffect.
	/// </summary>
	protected virtual string BEAM_EFFECT_PATH { get { return string.Empty; } }
	protected virtual string BEAM_HIT_EFFECT_PATH { get { return string.Empty; } }

	public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CONTINUOUS_PULL; } }
	public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
	public override ICurve Curve { get { return null; } }
	public override bool ShowEndPoint { get { return false; } }

	public override void Pull()
	{
		_pulling = true;
		_beamEffect.gameObject.SetActive(true);
		base.Pull();
	}

	/// <summary>
	/// Releasing ends the beam; nothing is fired.
	/// </summary>
	public override void Shoot(ICurve curve, int? randomSeed)
	{
		Cancel();
	}

	public override void Cancel()
	{
		_pulling = false;
		if (_beamEffect != null) {
			_beamEffect.gameObject.SetActive(false);
		}
		if (_hitEffect != null) {
			_hitEffect.gameObject.SetActive(false);
		}
	}

	public override void Finish()
	{
		Cancel();
	}

	/// <summary>
	/// Deals one skill hit to the enemy the beam touches.
	/// </summary>
	protected virtual void OnHit(StageObjectBase hit)
	{
		var damage = CreateSkillDamageOperation(hit, Mathf.RoundToInt(GetAttackPower()), Mathf.RoundToInt(GetAttrAttackPower()), GetAttribute());
		hit.Operator.ExecuteOperations(damage);
	}

	private void Update()
	{
		if (!_pulling) {
			return;
		}
		Vector3 origin = User.CacheTrans.position;
		Vector3 dir = User.CacheTrans.forward;
		float distance;
		StageObjectBase target = FindTarget(origin, dir, out distance);

		_beamEffect.CacheTrans.position = origin;
		_beamEffect.CacheTrans.rotation = User.CacheTrans.rotation;
		_beamController.distance = distance;
		_hitEffect.gameObject.SetActive(target != null);
		if (target == null) {
			return;
		}
		_hitEffect.CacheTrans.position = origin + dir * distance;
		if (Time.time >= _nextDamageTime) {
			_nextDamageTime = Time.time + DAMAGE_INTERVAL;
			OnHit(target);
		}
	}

	/// <summary>
	/// Walks along the beam in steps of its radius; the first living enemy met stops it.
	/// </summary>
	private StageObjectBase FindTarget(Vector3 origin, Vector3 dir, out float distance)
	{
		for (distance = 0f; distance <= BEAM_LENGTH; distance += BEAM_RADIUS) {
			var hit = new Sphere(origin + dir * distance, BEAM_RADIUS)
				.StageObjectsIntersectsWith()
				.FirstOrDefault(o => o.IsEnemy && !o.IsDead);
			if (hit != null) {
				return hit;
			}
		}
		distance = BEAM_LENGTH;
		return null;
	}

	/// <summary>
	/// The effects go back to the manager and their paths are unloaded.
	/// </summary>
	private void OnDestroy()
	{
		if (Singleton<EffectManager>.I == null) {
			return;
		}
		foreach (var effect in new[] { _beamEffect, _hitEffect }) {
			if (effect != null) {
				Singleton<EffectManager>.I.DestroyEffect(effect);
				Singleton<EffectManager>.I.UnloadEffect(effect.Path);
			}
		}
	}
}
