/*
 * Implements a thrown sling skill whose landing starts a timed damage sequence over two radii,
 * plus a small component that swaps a particle system's shader when it starts. PrepareAssets must
 * succeed first: it registers the hit and bullet effects and reads the radii, timing and tick
 * count from the parameter asset. When the bullet lands, CreateHitGroundEffect starts EffectImpl.
 * EffectImpl spawns the effect, waits TO_DAMAGE_TIME and records the sub-radius targets once. It
 * then runs DAMAGE_COUNT ticks that hit main-radius targets with near power and the remaining
 * sub-radius targets with far power. The dcn counter ties a running sequence to IsPullEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DoubleWave_OverwriteShader : MonoBehaviour
{
    [SerializeField]
    ParticleSystem m_LightningDomeParticle;

	/// <summary>
	/// Replaces the material shader of the assigned particle system's renderer once, at start; with
	/// no particle system assigned it does nothing.
	/// </summary>
	void Start () {
        if( m_LightningDomeParticle != null ){
            m_LightningDomeParticle.renderer.material.shader = Shader.Find("ShurikenMagic/TransparentRim");
        }
	}
}




// 二重衝撃波 或 二重震動
public class SlingSkill_DoubleWave : SlingSkill_ThrowObject
{
    protected SlingSkillParameter m_parameter;

    private float MAIN_ATTACK_RADIUS;
    private float SUB_ATTACK_RADIUS;
    private float DAMAGE_INTERVAL;
    private int DAMAGE_COUNT;
    private float TO_DAMAGE_TIME;

    public SlingSkill_DoubleWave()
    {
    }
    
    public override string EFFECT_WORLD_PATH { get { return "Effects/Sling_Skill/prefab/back_ground/background_cosmo_01"; } }
    protected override string EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/Wave"; } }
    public override bool IsPullEnable()
    {
        // EffectImpl raises dcn for the length of its sequence and lowers it at the end, so
        // pulling is allowed once every sequence started here has finished.
        return dcn == 0;
    }

    public override SKILL_LAUNCH_TYPE LaunchType { get { return SKILL_LAUNCH_TYPE.CHARGE_WAIT; } }
    
    protected virtual string hitEffectKey { get { return "hitEffect"; } }
    protected virtual string bulletEffectKey { get { return "bullet"; } }
    protected virtual string parameterKey { get { return "param"; } }

    /// <summary>
    /// Sub-radius targets of a running sequence, keyed by Id; filled after TO_DAMAGE_TIME and
    /// emptied when the sequence ends.
    /// </summary>
    Dictionary<int, StageObjectBase> m_SubAttackTargets = new Dictionary<int, StageObjectBase>();

    protected virtual void PlaySkillSE() { }

    public override bool PrepareAssets()
    {
        var hitEffect_prefab = AssetMap.GetAsset<GameObject>(hitEffectKey);
        var bullet_prefab = AssetMap.GetAsset<GameObject>(bulletEffectKey);
        m_parameter = AssetMap.GetAsset<SlingSkillParameter>(parameterKey);

        // A missing prefab fails before any registration, so nothing needs undoing; a failed
        // registration unregisters both paths before returning.
        if (hitEffect_prefab == null || bullet_prefab == null) 
            return false;

        if (!Singleton<EffectManager>.I.RegisterEffect(hitEffect_prefab, EFFECT_PATH, 5))
        {
            UnprepareAssets();
            return false;
        }

        if (!Singleton<EffectManager>.I.RegisterEffect(bullet_prefab, EFFECT_BULLET_PATH, 5))
        {
            UnprepareAssets();
            return false;
        }

        if (m_parameter == null)
            return false;
		

        MAIN_ATTACK_RADIUS = m_parameter.GetFloatParam("MAIN_ATTACK_RADIUS");
        SUB_ATTACK_RADIUS = m_parameter.GetFloatParam("SUB_ATTACK_RADIUS");
        DAMAGE_INTERVAL = m_parameter.GetFloatParam("DAMAGE_INTERVAL");
        // DAMAGE_COUNT is stored as a float in the parameter asset and rounded, e.g. 3.6 becomes 4
        // ticks.
        DAMAGE_COUNT = Mathf.RoundToInt(m_parameter.GetFloatParam("DAMAGE_COUNT"));
        TO_DAMAGE_TIME = m_parameter.GetFloatParam("TO_DAMAGE_TIME");
        
        ResetShader( hitEffect_prefab );
        ResetShader( bullet_prefab );

        return true;
    }

    public override void UnprepareAssets()
    {
        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_BULLET_PATH);
        Singleton<EffectManager>.I.UnregisterEffect(EFFECT_PATH);
    }

    protected override void CreateHitGroundEffect(Vector3 hit_pos)
    {
        StartCoroutine(EffectImpl(hit_pos));
    }

    IEnumerator EffectImpl(Vector3 hit_pos)
    {
        dcn++;
        StartCoroutine(UpdateGauge());
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Lightningcross);
        // The effect is placed on the ground plane at y = 0, while the damage queries still use
        // the original hit position.
        Vector3 target_pos = hit_pos.YReplacedBy(0);
        var effect = Singleton<EffectManager>.I.CreateEffect(EFFECT_PATH, target_pos);

        // Sub-radius targets are captured once after this delay and reused for every tick, so
        // enemies that enter the sub radius later are not added, and ones that leave it are still
        // hit.
        yield return new WaitForSeconds(TO_DAMAGE_TIME);
        CreateSubAttackTargets(hit_pos, SUB_ATTACK_RADIUS);

        // Each tick re-queries the main radius, so main targets follow current positions; e.g.
        // DAMAGE_COUNT 4 with DAMAGE_INTERVAL 0.5 gives ticks at TO_DAMAGE_TIME plus 0, 0.5, 1.0
        // and 1.5 seconds.
        for (int i = 0; i < DAMAGE_COUNT; i++)
        {
            var hitEnemies = GetTargets(hit_pos, MAIN_ATTACK_RADIUS);
            DamageImpl(hitEnemies);
            yield return new WaitForSeconds(DAMAGE_INTERVAL);
        }
        // Runs only after the last interval wait, which then re-enables pulling and sets the gauge
        // full.
        ClearSubAttackTargets();
        dcn--;
        UpdateChargeGauge(1);
    }

    IEnumerator UpdateGauge()
    {
        float timer = 0;
        // The gauge fills over DAMAGE_COUNT × DAMAGE_INTERVAL seconds from the start of the
        // sequence, e.g. 4 × 0.5 = 2 s, not counting TO_DAMAGE_TIME; with a zero product the loop
        // never runs, and the last value can slightly exceed 1 because timer overshoots by one
        // frame.
        float max_time = DAMAGE_INTERVAL * DAMAGE_COUNT;
        while (timer < max_time)
        {
            timer += Time.deltaTime;
            UpdateChargeGauge(timer / max_time);
            yield return null;
        }
    }

    protected override void GiveDamage(IEnumerable<StageObjectBase> hitEnemies)
    {
        // Left empty so this override applies no damage; the ticks in DamageImpl apply it instead.
        return;
    }
    
    void DamageImpl (IEnumerable<StageObjectBase> hitEnemies)
    {

        // Powers are computed on every tick, so buff changes between ticks take effect.
        var attackPowerNear = Mathf.RoundToInt(GetAttackPowerNear());
        var attackPowerFar = Mathf.RoundToInt(GetAttackPowerFar());
		var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());
		var attr_attackpowerNear = Mathf.RoundToInt(GetAttrAttackPower());
        var multi_attr_ap = GetMultipleAttributesAttackPowers();

        // Main-radius targets take the near attack power.
        foreach(var enemy in hitEnemies )
        {
            var damage = CreateSkillDamageOperation(enemy, attackPowerNear, attr_attackpower, GetAttribute(), multi_attr_ap);
            if (!enemy.IsDead && enemy.IsEnemy)
            {
                enemy.Operator.ExecuteOperations(damage);
            }
        }

        foreach (var kvp in m_SubAttackTargets)
        {
            var target = kvp.Value;
            // An enemy inside both radii is skipped here because it already took near damage this
            // tick; hitEnemies is enumerated again for each sub target, which reruns its filter.
            var alreadyHit = hitEnemies.Where(enemy => enemy.Id == target.Id).FirstOrDefault();
            if (alreadyHit != null)
                continue;

            if (!target.IsDead && target.IsEnemy)
            {
                var damage = CreateSkillDamageOperation(target, attackPowerFar, attr_attackpowerNear, GetAttribute(), multi_attr_ap);
                target.Operator.ExecuteOperations(damage);
            }
        }
    }
    
    protected float GetAttackPowerNear()
    {
        return GetAttackPower();
    }
    
    protected float GetAttackPowerFar()
	{
		// Far power = weapon attack × skill rate2 × (100 + sling-skill buff) / 100, e.g. 200 × 0.5
		// × 120 / 100 = 120.
		float power = User.WeaponControl.Parameter.AttackPower;
		power *= User.WeaponControl.Parameter.Skills[0].rate2;

		power *= (100.0f + User.Buff.GetBuffValue(BUFF_TYPE.SLING_SKILL)) / 100.0f;

		return power;
    }



    void CreateSubAttackTargets(Vector3 pos, float radius)
    {
        // Adds to the dictionary rather than replacing it, keyed by Id, so a target is stored once
        // even if it is reported twice.
        var stage_obj = StageObjectUtils.StageObjectsIntersectsWith(new Sphere(pos, radius));
        var hit_enemy = stage_obj.Where(obj => JudgeTarget(obj));

        foreach (var c in hit_enemy)
        {
            if (m_SubAttackTargets.ContainsKey(c.Id) == false)
            {
                m_SubAttackTargets.Add(c.Id, c);
            }
        }
    }
    void ClearSubAttackTargets()
    {
        if (m_SubAttackTargets != null)
        {
            m_SubAttackTargets.Clear();
        }
    }

    /// <summary>
    /// Returns a lazy query; the JudgeTarget filter runs again each time the result is enumerated.
    /// </summary>
    IEnumerable<StageObjectBase> GetTargets(Vector3 pos, float radius)
    {
        var m_attack_radius = new Sphere(pos, radius);
        var stage_obj = StageObjectUtils.StageObjectsIntersectsWith(m_attack_radius);
        var hit_enemy = stage_obj.Where(obj => JudgeTarget(obj));

        return hit_enemy;
    }

    private void OnDestroy()
    {
        // Skips unloading when the EffectManager instance is null.
        if (Singleton<EffectManager>.I != null)
        {
			Singleton<EffectManager>.I.UnloadEffect(EFFECT_PATH);
			Singleton<EffectManager>.I.UnloadEffect(EFFECT_BULLET_PATH);
        }
    }
}
