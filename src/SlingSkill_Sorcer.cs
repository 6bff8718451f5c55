/*
 * Shared base for the charge-and-vortex skills. Each shot creates a mirrored right and left vortex
 * that sweep forward in a sine wave and damage what their bullets touch. PrepareAssets must run
 * first, because it fills the motion and timing values used by Shoot and Update. These come from a
 * parameter asset, or from defaults when no asset map is set. Shoot starts a LIMIT_TIME cooldown
 * that blocks pulling and drives the charge gauge. shoot_num counts live vortices so the skill is
 * not finished while any remain.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// 渦でチャージで攻撃
/// </summary>
public abstract class SlingSkill_Sorcer : SlingSkillBase
{
    int shoot_num = 0;
    public virtual string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/WindSorcer"; } }
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }

    public override bool DontFinishSlingSkill { get { return shoot_num >= 1; } }
    protected float Shot_Time { get; private set; }
    protected float SPEED_X { get; private set; }
    protected float SPEED_Z { get; private set; }
    protected float LIMIT_TIME { get; private set; }
    protected float RADIUS_SCALE { get; private set; }
    protected float THETA { get; private set; }

	private float ShootStartTime;
    private EffectBase sorcer_R;
    private EffectBase sorcer_L;
    protected GameObject SorcerPrefab{ get; set; }
	private SlingSkillParameter m_parameter;
	private LinearCurve _curve;
    public override ICurve Curve { get { return _curve; } }
    private bool is_enable_shoot = true;

    public override bool IsPullEnable()
    {
        return is_enable_shoot;
    }

    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; } }
    public override SKILL_EFFECT_TYPE EffectType { get { return SKILL_EFFECT_TYPE.DAMAGE; } }
    public override bool ShowEndPoint { get { return false; } }
	protected virtual string ParamPath{ get{ return "param"; } }

    public override bool PrepareAssets()
    {
        // Without an asset map the defaults are used and preparation always succeeds.
        if(AssetMap == null) {
            Shot_Time = 3.0f;
            SPEED_X = 5.0f;
            SPEED_Z = 18.0f;
            LIMIT_TIME = 0.7f;
            RADIUS_SCALE = 1.5f;
            THETA = 10.0f;          
            return true;
        }
		// A missing parameter asset fails preparation and leaves the motion values as they were.
		m_parameter = AssetMap.GetAsset<SlingSkillParameter> (ParamPath);
		if (null == m_parameter)
		{
			return false;
		}
		Shot_Time = m_parameter.GetFloatParam("SHOT_TIME");
        SPEED_X = m_parameter.GetFloatParam("SPEED_X"); ;
        SPEED_Z = m_parameter.GetFloatParam("SPEED_Z"); ;
        LIMIT_TIME = m_parameter.GetFloatParam("LIMIT_TIME"); ;
        RADIUS_SCALE = m_parameter.GetFloatParam("RADIUS_SCALE"); ;
        THETA = m_parameter.GetFloatParam("THETA"); ;
        return true;
    }

	public override void Shoot(ICurve curve, int? randomSeed)
	{
        Cancel();
        StartCoroutine("ShootLimitTIme");
        // Both vortices come from the same path. ShootSorcer tells them apart only by reference
        // against these two fields, so both must be assigned before it runs.
        sorcer_R = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH);
        sorcer_L = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH);
        ShootSorcer(sorcer_R);
        ShootSorcer(sorcer_L);
        PlaySE();
    }

    protected virtual void PlaySE()
    {
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Tornado);
    }

    private IEnumerator ShootLimitTIme()
    {
        is_enable_shoot = false;
        ShootStartTime = Time.time;
        yield return new WaitForSeconds(LIMIT_TIME);
        is_enable_shoot = true;
    }

    private void ShootSorcer(EffectBase sorcer)
    {
        int sign;
        shoot_num++; 
        // The right vortex uses sign +1 and the left uses -1, which mirrors the sine offset
        // between them.
        if(sorcer == sorcer_R) {
            sign = 1;
        } else if (sorcer == sorcer_L){
            sign = -1;
        } else 
        { 
            Debug.LogError("Sorcer's direction not found!", this);
            return;
        }

        var transform_weapon = User.WeaponControl.Weapon.transform;
        var sorcer_transform = sorcer.transform;
        if (User.WeaponControl.TopLocator)
        {
            sorcer_transform.position = User.WeaponControl.TopLocator.position.YReplacedBy(0);
        }
        else
        {
            sorcer_transform.position = transform_weapon.position.YReplacedBy(0);
        }
        // The bullet must be the effect's first child. Its local y of -1 is dropped in
        // origin_pos_2D, so it flies at local y 0.
        var bullet_holder = sorcer_transform.GetChild(0);
        var bullet = bullet_holder.GetComponent<SlingSkillBullet>();
        var bulletTransform = bullet.transform;
        bulletTransform.localPosition = new Vector3(0, -1.0f, 0);
        var origin_pos = bulletTransform.localPosition;
        var origin_pos_2D = new Vector3(origin_pos.x, 0, origin_pos.z);
 
        sorcer_transform.localRotation = User.CacheTrans.localRotation;

        bullet.OnCollidedEvent = enemy =>
        {
            int attackPower = Mathf.RoundToInt(GetAttackPower());
            int attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
            var damage = CreateSkillDamageOperation(enemy, attackPower, attr_attackpower, GetAttribute(), null);
            // The damage operation is built before the liveness check but applied only to a living
            // enemy. The bullet is cleared either way.
            if (enemy != null && enemy.IsDead == false)
            {
                enemy.Operator.ExecuteOperations(damage);
            }
            bullet.Clear();
        };

        var is_stopping = false;
        var shoot_params = new Hashtable{
			{"from", 0f},
			{"to", 1},
			{"time", Shot_Time},
			{"onupdate", new System.Action<float>(t =>
                {
                    // Once no living enemy remains, the vortex stops half a second later.
                    // is_stopping keeps this from being scheduled again on each later update.
                    if(!is_stopping && !StageObjectManager.I.Characters.Enemies().Alive().Any()) {
                        is_stopping = true;
                        bullet.InvokeAfterSeconds(0.5f, () => {
							Singleton<EffectManager>.I.DestroyEffect(sorcer);
							shoot_num--;
                            iTween.Stop(bullet.gameObject);
                        });
                    }
					// With defaults SPEED_X 5, SPEED_Z 18 and THETA 10, at t 0.5 the right vortex
					// is at x = 5 times sin(5), about -4.8, and z 9. The left is at x +4.8.
					// Mathf.Sin takes radians.
					bulletTransform.localPosition = origin_pos_2D + new Vector3(sign * Mathf.Sin(THETA * t) * SPEED_X,0, t * SPEED_Z);
				}
			)},
			{"oncomplete", new System.Action(() =>
                {
					// Normal end after Shot_Time seconds: the vortex is destroyed and its count
					// released.
					Singleton<EffectManager>.I.DestroyEffect(sorcer);
					shoot_num--;
				}
				)},
		};

        iTween.ValueTo(bullet.gameObject, shoot_params);

    }

    public override void Finish()
    {
        Cancel();
    }

    void Update()
    {
        if (!is_enable_shoot)
        {
            // Fraction of the cooldown elapsed: with LIMIT_TIME 0.7, 0.35 seconds after a shot it
            // is 0.5.
            UpdateChargeGauge((Time.time - ShootStartTime) / LIMIT_TIME);
        }
        else
        {
            UpdateChargeGauge(1.0f);
        }

        var start = User.CacheTrans.position;
        var end = User.CacheTrans.position + User.CacheTrans.forward * 15;
		_curve = new LinearCurve (new Vector3[] { start, end }, -1);
    }

}
