/*
 * Fires a three-bullet sling skill. While the sling is ready, Update rebuilds a bounce curve from
 * the primary hand toward a forward point scaled by sling power, and keeps a hand effect chasing
 * the hand. Shoot removes that effect and schedules three bullets along jittered curves; each
 * bullet damages what it hits or explodes where its flight ends. _shootingBullets counts pending
 * bullets and blocks finishing.
 */
using System;
using System.Collections;
using UnityEngine;

public class SlingSkill_Glove : SlingSkillBase
{
	private const float THROWING_TIME = 0.5f;
	private const float MAX_RANGE = 15.0f;
	private const float TARGET_HEIGHT = 0.25f;
	private const float RANDOM_ERROR = 1.0f;

	BounceCurve _curve;
	EffectBase _effectOnHand;
	int _shootingBullets;

	public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CONTINUOUS; } }
	public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }

	public override ICurve Curve { get { return _curve; } }
	public override bool DontFinishSlingSkill { get { return _shootingBullets >= 1; } }

    public override void Pull()
    {
        if (!_effectOnHand)
        {
            _effectOnHand = User.Effect.ActivateGloveBulletEffect(Vector3.zero);
            _effectOnHand.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
    }

	public override void Shoot (ICurve curve, Nullable<int> randomSeed)
	{
		Cancel();

        const int SHOOTING_COUNT = 3;
        const float SHOOTING_INTERVAL = 0.1f;
		for (int i = 0; i < SHOOTING_COUNT; i++) {
			// Counted when the bullet is scheduled, before its 0.1 s delay, so the skill cannot
			// finish while later bullets are still waiting to fire.
			_shootingBullets++;
			AIUtil.InvokeAfterSeconds( User, () => {
				BounceCurve bounceCurve = (BounceCurve)curve;
				// With a given seed, each bullet builds an identical generator, so all three draw
				// the same offset sequence; without a seed, the clock tick count is used.
				System.Random random = new System.Random( randomSeed != null ? (int)randomSeed : (int)DateTime.Now.Ticks );
				bounceCurve.Point2 += AIUtil.onUnitSphere( random ).ProjectOnPlane (Vector3.up) * RANDOM_ERROR;

				EffectBase effect = User.Effect.ActivateGloveBulletEffect (bounceCurve.Evaluate (0.0f));
				SlingSkillBullet bullet = effect.GetComponent<SlingSkillBullet> ();
				Transform bulletTransform = bullet.transform;
				effect.GetComponent<Chaser> ().ChangeTarget (null);
				Hashtable iTweenArgs = new Hashtable ();
				iTweenArgs ["name"] = "shoot";
				iTweenArgs ["from"] = 0.0f;
				iTweenArgs ["to"] = 1.0f;
				iTweenArgs ["time"] = THROWING_TIME;
				// Runs every tween frame: a collision ends the flight early and applies damage,
				// otherwise the bullet is placed at curve parameter t.
				iTweenArgs ["onupdate"] = (Action<float>)((t) => {
					if( bullet.HasCollided ) {
						_shootingBullets--;
						iTween.StopByName( bullet.gameObject, "shoot" );
						User.Effect.DeactivateEffect( effect );
						int power = Mathf.RoundToInt( GetAttackPower() );
						int attrPower = Mathf.RoundToInt( GetAttrAttackPower() );
						StageObjectBase damagedEnemy = bullet.CollidedStageObject;
						// The counter has already dropped, so a missed or dead target still
						// releases the bullet.
						if( damagedEnemy == null || damagedEnemy.IsDead )
							return;
						Operation operation = CreateSkillDamageOperation( damagedEnemy, power, attrPower, GetAttribute() );
						damagedEnemy.Operator.ExecuteOperations( operation );
					}
					else {
						bulletTransform.position = bounceCurve.Evaluate(t);
					}
				});
				iTweenArgs ["easetype"] = iTween.EaseType.easeOutQuad;
				iTweenArgs ["oncomplete"] = (Action)(() => {
					Vector3 pos = effect.transform.position;
					const int EXPLOSION_NUM = 5;
					for (int explosionIndex = 0; explosionIndex < EXPLOSION_NUM; explosionIndex++) {
						AIUtil.InvokeAfterSeconds( User, () => {
							// Five bursts fire at 0, 0.1, 0.2, 0.3 and 0.4 s, each within 0.5
							// units of the landing point.
							User.Effect.GloveBulletExplosionEffect( pos + AIUtil.onUnitSphere( random ) * 0.5f );
						}, explosionIndex * 0.1f );
					}
					User.Effect.DeactivateEffect( effect );
					_shootingBullets--;
				});
				iTween.ValueTo (bullet.gameObject, iTweenArgs);
			}, SHOOTING_INTERVAL * i );
		}
	}

	public override void Cancel()
	{
		if (_effectOnHand) {
			User.Effect.DeactivateEffect (_effectOnHand);
			_effectOnHand = null;
		}
	}

	public override void Finish() {
		Cancel();
	}

    void Update()
    {
        if (IsReadyToShoot)
        {
            Vector3 origin = User.PrimaryHand.position;
            // For Power 1 the target sits 15 units ahead of the hand, and for Power 0.5 it sits
            // 7.5 units ahead; its height is then fixed at 0.25.
            Vector3 target = User.PrimaryHand.position + User.CacheTrans.forward * MAX_RANGE * User.Sling.Power;
			target.y = TARGET_HEIGHT;
			_curve = new BounceCurve (origin, target, 1.5f * User.Sling.Power, 1, 0.0f);
			
            if (!_effectOnHand)
            {
                _effectOnHand = User.Effect.ActivateGloveBulletEffect(Vector3.zero);
				_effectOnHand.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
            }
            
        }
        else
        {
            Cancel();
        }
    }
}
