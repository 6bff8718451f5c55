/*
 * A beam that damages only while the sling is held. Pull shows a beam effect parented to the user
 * and starts a coroutine. Every DAMAGE_INTERVAL, that coroutine sphere-casts along each child
 * named Beam and damages the non-allied objects it finds within ATTACK_DISTANCE. Shoot, Cancel and
 * the Update checks for expired skill time all stop the coroutine, the sound and the effect.
 * PrepareAssets must succeed first: it registers the prefab under BEAM_EFFECT_PATH, the key Pull
 * creates the effect from, and it overwrites the timing and range defaults from the skill
 * parameter asset. Subclasses change only that path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class SlingSkill_PierceBeam : SlingSkill_Blade
{
    protected int _shootingBullets;
    protected EffectBase effect;
    protected SlingSkillParameter m_parameter;

    /// <summary>
    /// These are defaults; PrepareAssets replaces DAMAGE_INTERVAL, ATTACK_RADIUS, TO_DAMAGE_TIME
    /// and ATTACK_DISTANCE with values from the parameter asset.
    /// </summary>
    protected float DAMAGE_INTERVAL = 1.0f;
    protected float TO_DAMAGE_TIME = 0.1f;
    protected float ATTACK_RADIUS = 0.3f;
    protected float SLINGSKILL_TIME = 10.0f;
    /// <summary>
    /// Overwritten by CacheBeamTransform with the effect's child count.
    /// </summary>
    protected int BEAM_NUM = 3;
    protected float ATTACK_DISTANCE = 100;

    private LinearCurve _curve;
    private bool _pulling;
    private bool first_pull = true;
    /// <summary>
    /// Children named Beam, filled once when the effect is first created; each one gives a cast
    /// direction.
    /// </summary>
    private List<Transform> beamTransform = new List<Transform>();
    /// <summary>
    /// Targets gathered in one damage tick; cleared after the interval wait and on Cancel.
    /// </summary>
    private List<StageObjectBase> attackTargets = new List<StageObjectBase>();
    private AudioSource _skillSE = new AudioSource();

    protected virtual string BEAM_EFFECT_PATH { get { return "Effects/Sling_Skill/prefab/beam_effect"; } }

    public override SKILL_LAUNCH_TYPE LaunchType
    {
        get { return SKILL_LAUNCH_TYPE.CONTINUOUS_PULL; }
    }

    public override bool DontFinishSlingSkill
    {
        get { return _shootingBullets > 0; }
    }

    protected virtual void OnHit()
    {
    }

    public override ICurve Curve
    {
        get { return _curve; }
    }

    public override SKILL_EFFECT_TYPE EffectType
    {
        get { return SKILL_EFFECT_TYPE.DAMAGE; }
    }

    public override void Pull()
    {
        // The effect is created once and kept between pulls; after that, only its active state
        // changes.
        if (effect == null)
        {
            effect = Singleton<EffectManager>.I.CreateEffect(BEAM_EFFECT_PATH);
            effect.CacheTrans.parent = User.CacheTrans;

            // Places the effect 1 unit ahead of the user along local Z, facing the user's forward.
            effect.CacheTrans.localPosition = Vector3.zero.AddZ(1.0f);
            effect.CacheTrans.localRotation = Quaternion.identity;

            CacheBeamTransform();
        }

        if (!effect.gameObject.activeInHierarchy)
        {
            effect.gameObject.SetActive(true);
        }

        // Only the first Pull of a hold starts the sound and the coroutine, so repeated Pull calls
        // do not stack damage loops. Starting the coroutine by name lets Cancel stop it by the
        // same name.
        if (!_pulling)
        {
            _skillSE = Singleton<Sounds>.I.PlaySkillSESource(Singleton<Sounds>.I.SkillSE.Skill_Pull_DarkBeam);
            StartCoroutine("DamageImpl");
            _pulling = true;
        }

        base.Pull();
    }

    IEnumerator DamageImpl()
    {
        // The first damage lands 0.1 s after the pull starts, then once per DAMAGE_INTERVAL.
        yield return new WaitForSeconds(0.1f);

        while (true)
        {
            // With no Beam children there is nothing to cast along, so the loop ends.
            if (!beamTransform.Any())
            {
                break;
            }

            foreach (var trans in beamTransform)
            {
                var targets = GetTargets(trans);
                // A target inside several beams is added once per beam, so with 3 beams an enemy
                // caught by 2 of them takes 2 damage operations per tick.
                attackTargets.AddRange(targets);
            }

            if (attackTargets.Any())
            {
                foreach (var target in attackTargets)
                {
                    if (target != null)
                    {
                        var attack = Mathf.RoundToInt(GetAttackPower());
                        var attr_attackpower = Mathf.RoundToInt(GetAttrAttackPower());

                        // A fresh operation is built for each hit, with attack values read at that
                        // tick.
                        var damage = CreateSkillDamageOperation(target, attack, attr_attackpower, GetAttribute());

                        target.Operator.ExecuteOperations(damage);
                        OnHit();
                    }
                }
            }

            yield return new WaitForSeconds(DAMAGE_INTERVAL);
            attackTargets.Clear();
        }

    }

    public override bool PrepareAssets()
    {
        var asset = this.AssetMap.GetAsset<GameObject>("beam");
        m_parameter = this.AssetMap.GetAsset<SlingSkillParameter>("param");

        // A missing prefab fails before anything is registered.
        if (asset == null)
        {
            return false;
        }

        // Registering under BEAM_EFFECT_PATH is what lets Pull create the effect from that path.
        if (!Singleton<EffectManager>.I.RegisterEffect(asset, BEAM_EFFECT_PATH, 1))
        {
            UnprepareAssets();
            return false;
        }

        if (m_parameter == null)
        {
            return false;
        }
        else
        {
            DAMAGE_INTERVAL = m_parameter.GetFloatParam("DAMAGE_INTERVAL");
            ATTACK_RADIUS = m_parameter.GetFloatParam("ATTACK_RADIUS");
            TO_DAMAGE_TIME = m_parameter.GetFloatParam("TO_DAMAGE_TIME");
            ATTACK_DISTANCE = m_parameter.GetFloatParam("ATTACK_DISTANCE");
        }

        base.PrepareAssets();
        ResetShader(asset);

        return true;
    }

    public override void Shoot(ICurve curve, int? randomSeed = null)
    {
        // Releasing only stops the beam; damage is dealt during the pull, not on release.
        Cancel();
    }

    public override void Finish()
    {
        Cancel();
        if (effect)
        {
            Singleton<EffectManager>.I.DestroyEffect(effect);
        }
    }

    public override void Cancel()
    {
        SetActiveEffect(false);
        StopCoroutine("DamageImpl");
        attackTargets.Clear();
        _pulling = false;
        Singleton<Sounds>.I.StopSkillSE(_skillSE);
    }

    private void Update()
    {
        UpdateBeamEffect();

        // The skill is cut off when solo skill time runs out or the shared all-sling skill is no
        // longer in use. _shootingBullets is cleared so DontFinishSlingSkill turns false.
        if ((User.State.currentState is SoloSlingSkillState) && User.Status.SkillTime <= 0)
        {
            _shootingBullets = 0;
            Cancel();
        }

        if ((User.State.currentState is AllSlingSkillState) && !AllSlingSkillManager.I.IsUsing)
        {
            _shootingBullets = 0;
            Cancel();
        }
    }

    private void UpdateBeamEffect()
    {
        // Runs every frame, so the effect's visibility always follows _pulling.
        SetActiveEffect(_pulling);
    }

    private void SetActiveEffect(bool active)
    {
        if (effect != null)
        {
            effect.gameObject.SetActive(active);
        }
    }

    private void CacheBeamTransform()
    {
        if (effect == null)
        {
            return;
        }

        // Counts all direct children, but only those named exactly Beam are kept.
        BEAM_NUM = effect.CacheTrans.childCount;
        for (int i = 0; i < BEAM_NUM; i++)
        {
            if (effect.CacheTrans.GetChild(i).name == "Beam")
            {
                beamTransform.Add(effect.CacheTrans.GetChild(i));
            }
        }
    }

    private IEnumerable<StageObjectBase> GetTargets(Transform trans)
    {
        // Each beam casts from the user's position at height 0 along that beam's forward,
        // unbounded in length. Objects without StageObjectBase, inactive ones and those sharing
        // the user's PlayerType are dropped, and distance is measured in 3D from the user.
        var allStageObjects =
            from hit in Physics.SphereCastAll(User.CacheTrans.position.YReplacedBy(0), ATTACK_RADIUS, trans.forward, Mathf.Infinity, AIUtil.PLAYER_LAYER_MASK)
            select new { hit = hit, chara = hit.collider.GetComponent<StageObjectBase>() };

        // Only enemies within ATTACK_DISTANCE of the user are hit.
        return
            from a in allStageObjects
            where a.chara != null
            where a.chara.gameObject.activeInHierarchy
            where a.chara.PlayerType != User.PlayerType
            select new { a, distance = (a.chara.CacheTrans.position - User.CacheTrans.position).magnitude } into a
            where a.distance <= ATTACK_DISTANCE
            select a.a.chara;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // The zero Y scale flattens the sphere to a disc at the user. Scaling by ATTACK_RADIUS
        // while also using it as the radius draws a world radius of ATTACK_RADIUS squared, e.g.
        // 0.09 for 0.3.
        Gizmos.matrix = Matrix4x4.TRS(User.CacheTrans.position, Quaternion.identity, new Vector3(ATTACK_RADIUS, 0f, ATTACK_RADIUS));
        Gizmos.DrawWireSphere(Vector3.zero, ATTACK_RADIUS);
    }
}
