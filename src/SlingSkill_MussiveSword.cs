/*
 * A charged sword skill. Pulling fades in a sword at the user's hand, and each frame Update fills
 * the charge gauge and aims a straight curve along the user's facing, snapping it onto the first
 * enemy a sphere cast hits. Shoot ends the pull and flies the hand sword forward, then rains
 * blades onto the target: one per tenth of a second held, with the hold capped at two seconds. All
 * blades share one damage operation and one hit effect. The _pulling and _shooting flags keep the
 * sling skill alive until a blade lands.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class SlingSkill_MussiveSword : SlingSkillBase
{
	const float CHARGE_MAX_TIME = 2f;
	const string SWORD_PREFAB_PATH = "Effects/Sling_Skill/prefab/Sword";

	bool _pulling, _shooting;
	LinearCurve _currentCurve;
	GameObject shootSword;
	EffectBase hitEffect;
	float _pullingStartTime;

	public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_BONUS; } }
	public override ICurve Curve { get { return _currentCurve; } }
	public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
	public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }
	/// <summary>
	/// Requests the hit and blade effects with counts 1 and 10, then creates the one hit effect
	/// instance that every blade receives.
	/// </summary>
	protected override void LoadEffect ()
	{
		Singleton<EffectManager>.I.LoadEffect (Singleton<EffectManager>.I.EffectParam.SlingSkill_MussiveSword_Hit, 1);
		Singleton<EffectManager>.I.LoadEffect (Singleton<EffectManager>.I.EffectParam.SlingSkill_MussiveSword, 10);

		hitEffect = Singleton<EffectManager>.I.CreateEffect (Singleton<EffectManager>.I.EffectParam.SlingSkill_MussiveSword_Hit);

		base.LoadEffect ();
	}

	public override bool DontFinishSlingSkill { get { return _pulling || _shooting; } }

	public override void Pull ()
	{
		_pulling = true;
		_pullingStartTime = Time.time;

		// The hand sword is loaded once and reused across pulls; Finish destroys it.
		if(!shootSword)	{
			shootSword = Instantiate(Resources.Load("Effects/Sling_Skill/prefab/ShootSword",typeof(GameObject))) as GameObject;
		}

		shootSword.transform.position = User.PrimaryHand.position;
		shootSword.transform.forward = User.CacheTrans.forward;
		var alphas = shootSword.GetComponents <AlphaBlendedColorTweener> ();
		foreach (var a in alphas) {
		 	a.Show (0.3f);
		 }

	}
	public override void Shoot (ICurve curve, int? randomSeed = null)
	{
		// Ends the pull and fades the hand sword out. The start time is left as it was, so the
		// charge below still measures the full hold.
		Cancel ();

		var p_curve = (LinearCurve)curve;
		// A curve with TargetId -1 means Update found no enemy, so nothing is fired and _shooting
		// stays false.
		if (p_curve.TargetId == -1) return;

		_shooting = true;
		Singleton<Sounds>.I.PlaySkillSE (Singleton<Sounds>.I.SkillSE.Skill_Pull_MussiveSword);

		var target = StageObjectManager.I.GetStageObject (p_curve.TargetId);
		// Held seconds are clamped to 0..2, multiplied by 10 and rounded: holding 1.26 s gives
		// 12.6, so 13 blades, and holding 5 s gives 20.
		var chargeLevel = Mathf.RoundToInt (Mathf.Clamp (Time.time - _pullingStartTime, 0, CHARGE_MAX_TIME) * 1000 / 100);

		// Restarts every child particle system from empty so the launch trail plays fresh on each
		// shot.
		var particle = shootSword.GetComponentsInChildren <ParticleSystem>();
		foreach( var p in particle ){
			p.Stop();
			p.Clear();
			p.Play();
		}
		var hashtable = new Hashtable();
		hashtable["to"] = shootSword.transform.position + shootSword.transform.forward * 3;
		hashtable["time"] = 0.5f;
		// Attack values are read when the flight ends, not at release, and the single damage
		// operation built here is passed to every blade.
		hashtable["oncomplete"] = (System.Action)(()=>{
			int attack = Mathf.RoundToInt (GetAttackPower ());
			int attr_attackpower = Mathf.RoundToInt (GetAttrAttackPower ());
			var damageOp = CreateSkillDamageOperation (target, attack, attr_attackpower, GetAttribute (), null);
			AttackBySword (target, damageOp, chargeLevel);

		});       
		iTween.MoveTo (shootSword, hashtable);

	}

	private void Update ()
	{
		if (_pulling) {
			// Fraction of the two-second charge; the elapsed time is not clamped here.
			UpdateChargeGauge ((Time.time - _pullingStartTime) / CHARGE_MAX_TIME);
		} else {
			UpdateChargeGauge (0);
		}

		var rayFrom = User.CacheTrans.position;
		var rayTo = User.CacheTrans.position + User.CacheTrans.forward * 15f * User.Sling.Power;
		// Casts a 0.3-radius sphere from the user's position at height 0 along their facing, with
		// no length limit.
		var hits = Physics.SphereCastAll (User.CacheTrans.position.YReplacedBy (0), 0.3f, User.CacheTrans.forward, Mathf.Infinity, AIUtil.PLAYER_LAYER_MASK);
		var target = hits.Select (h => h.collider.gameObject).Components <StageObjectBase> ().Alive<StageObjectBase>().Enemies().ToArray();
		// The curve is rebuilt every frame with no target and an end point 15 times the sling
		// power ahead.
		_currentCurve = new LinearCurve (new[] { rayFrom, rayTo }, -1);

		if (target.Any ()) {
			// The first enemy in the cast results supplies the target id, and the end point is
			// pulled in to that enemy's distance.
			var distance = Vector3.Distance (User.CacheTrans.position, target.First ().CacheTrans.position);
			rayTo = User.CacheTrans.position + User.CacheTrans.forward * distance;
			_currentCurve.TargetId = target.First ().Id;
			_currentCurve.Points [1] = rayTo;
		}

		if(shootSword){
			shootSword.transform.position = User.PrimaryHand.position;
			shootSword.transform.forward = User.CacheTrans.forward;
		}
	}

	public override void Cancel ()
	{
		_pulling = false;
		if (shootSword != null && shootSword.GetComponents <AlphaBlendedColorTweener>() != null) {
			var alphas = shootSword.GetComponents <AlphaBlendedColorTweener> ();
			foreach (var a in alphas) {
				a.Hide (0.3f);
			}
		}
	}
	public override void Finish ()
	{
		Cancel ();
		Singleton<EffectManager>.I.DestroyEffect (hitEffect);
		Destroy(shootSword);
	}

	void AttackBySword (StageObjectBase target, Operation damageOp, int count)
	{
		if (count <= 0) {
			_shooting = false;
		}
		for (int i = 0; i < count; i++) {

			var targetBounds = target.GetMaxBounds ();
			// Spawn radius is the mean of the bounds' three sides plus the collision sphere
			// radius; bounds (2, 4, 3) with radius 1 give 3 + 1 = 4.
			var radiusEnsure = ((targetBounds.x + targetBounds.y + targetBounds.z) / 3f + target.GetSphere ().radius);
			var hitPositon = target.CacheTrans.position.MergeY (target.GetMaxBounds ().y / 2f);

			var startPosition = hitPositon + UnityEngine.Random.onUnitSphere * radiusEnsure;
			// Mirrors any spawn point below world height 0 to above it.
			startPosition = new Vector3(startPosition.x, Mathf.Abs(startPosition.y), startPosition.z);

			var effect = Singleton<EffectManager>.I.CreateEffect (Singleton<EffectManager>.I.EffectParam.SlingSkill_MussiveSword).gameObject;
			effect.transform.position = startPosition;
			effect.transform.LookAt (hitPositon);
			// After facing the hit point, the blade steps 2 units back along that line before it
			// starts its attack.
			effect.transform.position = effect.transform.position - effect.transform.forward * 2;

			var swordController = effect.GetComponent <SwordController> ();
			// Any blade landing clears the shooting flag; with a count of 0 it is cleared
			// before the loop.
			System.Action onAttacked = ()=>{
				_shooting = false;
			};
			swordController.AttackTo (target, damageOp, hitEffect, onAttacked);
		}
	}
}
