/*
 * Implements a charge-wait skill that places a fire bird at ground level, facing the user's
 * direction, and damages each enemy it touches. Each shot first asks for a full revive when the
 * ReviveReservation component has charges enabled. Pulling is locked after a shot until
 * INTERVAL_TIME has passed in the newest bird's tween. shoot_serial lets only the newest bird
 * drive the lock and gauge. PrepareAssets must run first: it registers the bird, loads timing
 * values and caches the reservation component.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class SlingSkill_RevivePhoenix : SlingSkillBase
{
    private SlingSkillParameter m_parameter;
    private float INTERVAL_TIME = 1.5f;
    private float ROAD_TIME = 2.9f;
    private  ReviveReservation _reservation;
    private float SPEED;
    private Object bird_prefab;
    private int shoot_num = 0;
    /// <summary>
    /// True from each Shoot until the newest bird's tween passes INTERVAL_TIME or completes;
    /// IsPullEnable returns its inverse.
    /// </summary>
    private bool shoot_lock;
    /// <summary>
    /// Increases with each shot; a tween compares its captured serial to this so older birds cannot
    /// touch the lock or gauge.
    /// </summary>
    private int shoot_serial;
    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; } }
    public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
    public override string EFFECT_WORLD_PATH { get{ 
            return "Effects/Sling_Skill/prefab/back_ground/background_fire_01";
        } }
 
    protected string birdEffectKey { get { return "bird"; } }
    protected string parameterKey { get { return "param"; } }

    protected virtual string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/fire_bird_res"; } }
    
    public override bool PrepareAssets()
    {
        var bird_prefab = AssetMap.GetAsset<GameObject>(birdEffectKey);
        m_parameter = this.AssetMap.GetAsset<SlingSkillParameter>(parameterKey);

        // A missing bird prefab returns false before registering; a missing parameter asset is
        // only checked after registration succeeds.
        if(bird_prefab==null) { return false; }
        if (!EffectManager.I.RegisterEffect(bird_prefab, EFFECT_PATH, 8)) {
            UnprepareAssets();
            return false;
        }
        if (m_parameter == null) {
            return false;
        }
        INTERVAL_TIME = m_parameter.GetFloatParam("INTERVAL_TIME");
        ROAD_TIME= m_parameter.GetFloatParam("ROAD_TIME");
        // May be null; ReviveReservation checks for that before use.
        _reservation = GetComponent<ReviveReservation> ();
        return true;
    }
    
    
    
    public override bool DontFinishSlingSkill { get { return (shoot_num > 0);  } }
    public override ICurve Curve { get { return null;} }
    public override bool ShowEndPoint { get { return false; } }

    public override void Pull()
    {
        if (IsReadyToShoot)
        {
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
    }

    public override bool IsPullEnable()
    {
        return !shoot_lock;
    }

    public override void Shoot(ICurve curve, int? randomSeed)
    {
        shoot_num++;
        shoot_lock = true;
        // Captured per shot so the lambdas below can tell whether a newer bird has since been
        // fired.
        var serial = ++shoot_serial;

        Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_Phenix_Fly);

        // Runs before the bird is created, on every shot, whether or not it hits anything.
        ReviveReservation();

        var effect = EffectManager.I.CreateEffect(EFFECT_PATH);
        var bullet = effect.GetComponentInChildren<SlingSkillBullet>();

        bullet.OnCollidedEvent = (StageObjectBase enemy) => {
            Sounds.I.PlaySkillSE(Sounds.I.SkillSE.Skill_Phenix_Hit);
            var attackpower = Mathf.RoundToInt(GetAttackPower());
            var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
            var damage = CreateSkillDamageOperation(enemy, attackpower, attr_attackpower, GetAttribute());
            enemy.Operator.ExecuteOperations(damage);
            bullet.Clear();
        };

        // The bird starts at the user's position with height set to 0 and takes the user's local
        // rotation; the tween below moves nothing itself.
        var position = User.CacheTrans.position;
        position = new Vector3(position.x, 0f, position.z);
        effect.CacheTrans.position = position;
        effect.CacheTrans.localRotation = User.CacheTrans.localRotation;
        var shoot_param = new Hashtable();
        shoot_param["name"] = "shoot";
        shoot_param["from"] = 0f;
        shoot_param["to"] = ROAD_TIME;
        shoot_param["time"] = ROAD_TIME;
        // With INTERVAL_TIME 1.5, at t = 0.75 the gauge reads 0.5 and pulling stays locked; from t
        // = 1.5 it unlocks, and the gauge keeps rising to ROAD_TIME / INTERVAL_TIME, about 1.93
        // with the defaults.
        shoot_param["onupdate"] = (System.Action<float>)((t) => {
            if (serial == shoot_serial) shoot_lock = t < INTERVAL_TIME;
            if (serial == shoot_serial) UpdateChargeGauge(t / INTERVAL_TIME);
        });
        shoot_param["easetype"] = iTween.EaseType.linear;
        // Every bird lowers shoot_num and is destroyed, but only the newest one releases the lock.
        shoot_param["oncomplete"] = (System.Action)(() => {
            shoot_num--;
            if (serial == shoot_serial) shoot_lock = false;
            EffectManager.I.DestroyEffect(effect);
            bullet.Clear();
        });
        iTween.ValueTo(effect.gameObject, shoot_param);
    }

    public override void Cancel()
    {
        User.Effect.BladePulling.End();
    }

    public override void Finish()
    {
        Cancel();
    }

    /// <summary>
    /// Every frame, keeps the blade pulling effect on the primary hand while ready, otherwise ends
    /// it.
    /// </summary>
    private void Update()
    {
        if (IsReadyToShoot)
        {
            User.Effect.BladePulling.Begin();
            User.Effect.BladePulling.EffectInstance.GetComponent<Chaser>().ChangeTarget(User.PrimaryHand);
        }
        else
        {
            Cancel();
        }
    }

    /// <summary>
    /// Requests a revive at full rate only when the cached component exists and reports at least
    /// one enabled charge.
    /// </summary>
    private void ReviveReservation ()
    {
        if (_reservation != null && _reservation.EnabledCount > 0) {

            User.Operator.ExecuteOperations(new Operation[]{new ToBeReviveReservationOperation(){reviveRate = 1.0f}});
        }
    }
}
