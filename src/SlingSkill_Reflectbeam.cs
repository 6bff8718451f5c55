/*
 * Implements a continuous-fire skill that shoots a trail projectile forward from 1 unit above the
 * user. Each hit damages the target and bends the flight direction partway toward a reflection off
 * it. A projectile flies for DURATION seconds at SPEED and is then destroyed; shoot_num counts
 * projectiles in flight and keeps the skill from finishing.
 */
using UnityEngine;
using System;
using System.Collections;

public class SlingSkill_Reflectbeam : SlingSkillBase
{
    private readonly string EFFECT_PATH = "Effects/Sling_Skill/prefab/Blade_skilltrail";
    private const float SPEED = 16f;
    private const float DURATION = 3f;
    /// <summary>
    /// Raised by Shoot and lowered in the tween's oncomplete.
    /// </summary>
    private int shoot_num = 0;
    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CONTINUOUS; } }
    public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
    public override string EFFECT_WORLD_PATH { 
        get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; }
    }

    protected override void LoadEffect()
    {
        EffectManager.I.LoadEffect(EFFECT_PATH, 1);
    }

    void OnDestroy()
    {
        if (EffectManager.I != null)
        {
            EffectManager.I.UnloadEffect(EFFECT_PATH);
        }
    }

    public override ICurve Curve { get { return null;} }
    public override bool DontFinishSlingSkill { get { return shoot_num > 0; } }
    public override bool ShowEndPoint { get { return false; } }

    public override void Pull()
    {
        if (IsReadyToShoot)
        {
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
    }

    public override void Shoot(ICurve curve, int? randomSeed)
    {
        shoot_num++;
        
        var effect = EffectManager.I.CreateEffect(EFFECT_PATH);        
        var bullet = effect.GetComponent<SlingSkillBullet>();
        var dir = User.CacheTrans.forward;
        effect.CacheTrans.position = User.CacheTrans.position + new Vector3(0, 1, 0);

        // dir is captured by both lambdas, so a change made on a hit also steers the movement in
        // onupdate.
        bullet.OnCollidedEvent = (StageObjectBase target) =>
        {
            var attackpower = Mathf.RoundToInt(GetAttackPower());
            var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
            Operation damage = CreateSkillDamageOperation(target, attackpower, attr_attackpower, GetAttribute());

            target.Operator.ExecuteOperations(damage);
            bullet.Clear();


            Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackCut);

            // The surface normal is the horizontal direction from the target to the projectile,
            // with height dropped before normalizing.
            var vec = effect.CacheTrans.position - target.CacheTrans.position;
            vec = new Vector3(vec.x, 0, vec.z);
            vec.Normalize();
            // Averages the reflected and incoming directions. For example, incoming (0.707, 0,
            // 0.707) against normal (0, 0, -1) reflects to (0.707, 0, -0.707), averages to (0.707,
            // 0, 0) and normalizes to (1, 0, 0), a 45° turn.
            dir = (Vector3.Reflect(dir, vec) + dir) / 2;
            dir.Normalize();
        };

        var shoot_param = new Hashtable();
        shoot_param["name"] = "shoot";
        shoot_param["from"] = 0f;
        shoot_param["to"] = 1f;
        shoot_param["time"] = DURATION;
        // The gauge gets t, rising linearly from 0 to 1 over 3 s, while movement uses
        // Time.deltaTime for a steady 16 units per second whatever the tween value.
        shoot_param["onupdate"] = (Action<float>)((t) =>
        {
            UpdateChargeGauge(t / 1f);
            bullet.CachedTransform.position += dir * SPEED * Time.deltaTime;
        });

        shoot_param["easetype"] = iTween.EaseType.linear;
        shoot_param["oncomplete"] = (Action)(() =>
        {
            EffectManager.I.DestroyEffect(effect);
            bullet.Clear();
            shoot_num--;
        });
        iTween.ValueTo(bullet.gameObject, shoot_param);
    }

    /// <summary>
    /// Only ends the blade effect; Finish does the same and leaves projectiles in flight to their
    /// own oncomplete.
    /// </summary>
    public override void Cancel()
    {
        User.Effect.BladePulling.End();
    }

    public override void Finish()
    {
        Cancel();
    }

    private void Update()
    {
 
    }
}
