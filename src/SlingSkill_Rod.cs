/*
 * Fires a damage bullet along a bounce arc toward where the user aims. If it hits a stage object,
 * that object is damaged, a recovery bullet flies back to the user's hip along a randomised curve,
 * and the user is healed from the computed damage. Update rebuilds the aim arc each frame from the
 * sling power, and Shoot reads it through the curve it is given.
 */
using UnityEngine;
using System.Collections;

public class SlingSkill_Rod : SlingSkillBase
{
    #region VALIABLE

    /// <summary>
    /// 弾の飛距離
    /// </summary>
    private const float THROWING_TIME = 0.75f;
    /// <summary>
    /// Flight time of the returning recovery bullet. The heal is delayed by the same amount so it
    /// lands as that bullet arrives.
    /// </summary>
    private const float THROWING_TIME2 = 0.75f;
    private const float MAX_HEIGHT = 1.0f;
    private const float MIN_RANGE = 1.0f;
    private const float MAX_RANGE = 8.0f;
    private const float TARGET_HEIGHT = 0.25f;

    /// <summary>
    /// SPLASH攻撃の範囲
    /// </summary>
    private const float SPLASH_ATTACK_RADIUS = 2.5f;

    /// <summary>
    /// 弾の軌跡の設定
    /// </summary>
    private BounceCurve _curve;

    /// <summary>
    /// Bullets in flight. Shoot raises it, and it is lowered once per bullet, either on a hit or
    /// when the flight ends without one. While it is at least 1, the skill is not finished.
    /// </summary>
    private int _shootingBullets;
    #endregion

    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CONTINUOUS; } }
    public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }
    public override ICurve Curve { get { return _curve; } }
    public override bool DontFinishSlingSkill { get { return _shootingBullets >= 1; } }

    public override void Pull()
    {
        if (IsReadyToShoot)
        {
            User.Effect.RodPulling.Begin();
            User.Effect.RodPulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
    }

    /// <summary>
    /// Expects a BounceCurve, normally the one Update built. Any other ICurve type makes the cast
    /// throw.
    /// </summary>
    public override void Shoot(ICurve curve, int? randomSeed)
    {
        _shootingBullets++;
        var bounceCurve = (BounceCurve)curve;
        var effect = User.Effect.ActivateRodDamageBulletEffect(bounceCurve.Evaluate(0));
        var bullet = effect.GetComponent<SlingSkillBullet>();

        var bulletParams = new System.Collections.Hashtable {
            {"name", "shoot"},
            {"from", 0},
            {"to", 1},
            {"time", THROWING_TIME},
            {"onupdate", new System.Action<float>(t =>
                {
                    // Collision is polled on each tween step, so a hit is handled on the first
                    // update after the bullet reports it.
                    if (bullet.HasCollided)
                    {
                        // Stopping the named tween keeps its oncomplete misfire branch from also
                        // running, so the counter drops only once.
                        iTween.StopByName(bullet.gameObject, "shoot");

                        User.Effect.RodBulletDamageEffect(bullet.CachedTransform.position);
                        User.Effect.DeactivateEffect(effect);

                        int attackPower = Mathf.RoundToInt(GetAttackPower());
                        int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());

                        var target = bullet.CollidedStageObject;
                        var damage = CreateSkillDamageOperation(target, attackPower, attr_attackpower, GetAttribute(), null);
                        target.Operator.ExecuteOperations (damage);

                        var shootingDirection = User.CacheTrans.right;
                        var bullet2StartPoint = User.Hip.position;
						var bullet2BounceCorrection = bounceCurve.Point2;
                        // A given seed reproduces the same return curve. Without one, the current
                        // tick count is used, so each return path differs.
                        var random = new System.Random(randomSeed ?? (int)System.DateTime.Now.Ticks);
                        // The curve runs from the arc's Point2 back to the hip. Its three middle
                        // points are lerped from the hip toward Point2 by 0.75, 0.5 and
                        // TARGET_HEIGHT (0.25). Each is raised 0.5 to 2 units and shifted up to 2
                        // units along the user's right.
                        var returnCurve = new BezierCurve(new Vector3[]
                            {
                                bullet2BounceCorrection,
                                Vector3.Lerp(bullet2StartPoint, bullet2BounceCorrection, 0.75f) + Vector3.up * random.NextFloat(0.5f, 2) + shootingDirection * random.NextFloat(-2, 2),
                                Vector3.Lerp(bullet2StartPoint, bullet2BounceCorrection, 0.5f) + Vector3.up * random.NextFloat(0.5f, 2) + shootingDirection * random.NextFloat(-2, 2),
                                Vector3.Lerp(bullet2StartPoint, bullet2BounceCorrection, TARGET_HEIGHT) + Vector3.up * random.NextFloat(0.5f, 2) + shootingDirection * random.NextFloat(-2, 2),
                                bullet2StartPoint,
                            });
                        var effect2 = User.Effect.ActivateRodRecoveryBulletEffect(bounceCurve.Evaluate(0));
                        var bullet2Transform = effect2.transform;
                        bullet2Transform.position = returnCurve.Evaluate(0);

                        var bullet2Params = new System.Collections.Hashtable {
                            {"from", 0},
                            {"to", 1},
                            {"time", THROWING_TIME2},
                            {"onupdate", new System.Action<float>(t2 =>
                                {
                                    bullet2Transform.position = returnCurve.Evaluate(t2);
                                }
                                )},
                            {"easetype", iTween.EaseType.easeOutQuad},
                            {"oncomplete", new System.Action(() => 
                                {
                                    User.Effect.RodBulletRecoveryEffect(bullet2Transform.position.YReplacedBy(0));
                                    User.Effect.DeactivateEffect(effect2);
                                }
                                )},
                        };

                        iTween.ValueTo(bullet2Transform.gameObject, bullet2Params);

                        // Heal is half the damage computed for this target, rounded and at least
                        // 1. Damage 40 heals 20; damage 1 gives 0.5, which rounds to 0 and is
                        // raised to 1.
                        var value = Mathf.Max(Mathf.RoundToInt(DamageUtils.CalculateDamage(User, target, attackPower).Damage * 50f / 100f), 1);
                        var recover = User.CreateRecoverOperation(value);
                        AIUtil.InvokeAfterSeconds(this, () =>
                        {
                            User.Operator.ExecuteOperations(recover);
                        }, THROWING_TIME2);

                        _shootingBullets--;
                    }
                    else
                    {
                        bullet.CachedTransform.position = bounceCurve.Evaluate(t);
                    }
                }
                )},
            {"easetype", iTween.EaseType.easeOutQuad},
            {"oncomplete", new System.Action(() =>
                {
                    User.Effect.RodBulletMisfireEffect(bullet.CachedTransform.position);
                    User.Effect.DeactivateEffect(effect);

                    _shootingBullets--;
                }
                )},
        };

        iTween.ValueTo(bullet.gameObject, bulletParams);
    }

    public override void Cancel()
    {
        User.Effect.RodPulling.End();
    }

    public override void Finish()
    {
        Cancel();
    }

    void Update()
    {
        if (IsReadyToShoot)
        {
            var p1 = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MIN_RANGE; ;
            // With Power 0.5, the end point lies 4 units ahead of the firing point, and 0.5 is
            // passed as the arc height.
            var p2 = User.WeaponControl.BulletFiringPoint + User.CacheTrans.forward * MAX_RANGE * User.Sling.Power;
            // The end height is an absolute world y, not an offset from the firing point.
            p2.y = TARGET_HEIGHT;
            _curve = new BounceCurve(p1, p2, MAX_HEIGHT * User.Sling.Power, 1, 0);

            User.Effect.RodPulling.Begin();
            User.Effect.RodPulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
        else
        {
            Cancel();
        }
    }
}
