/*
 * Fire variant of the continuous beam skill. It takes its beam and hit effect paths from the
 * effect manager's parameters and creates one inactive instance of each ahead of use. It plays its
 * own sounds on pull and on hit before deferring to the base class.
 */
using UnityEngine;

/// <summary>
/// 火炎ビーム（スロースキル）
/// </summary>
public class SlingSkill_FireBeam : SlingSkill_ContinuousBeamBase
{
    /// <summary>
    /// 引っ張り時のSEを独自に再生するかどうか
    /// </summary>
    public override bool UseCustomPullSE { get { return true; } }

    /// <summary>
    /// Virtual, so derived skills can supply another beam effect path.
    /// </summary>
    protected virtual string BEAM_EFFECT_PATH
    {
        get { return Singleton<EffectManager>.I.EffectParam.SlingSkill_FireBeam; }
    }

    protected virtual string BEAM_HIT_EFFECT_PATH
    {
        get { return Singleton<EffectManager>.I.EffectParam.SlingSkill_FireBeam_Hit; }
    }

    /// <summary>
    ///     Fireビームのエフェクトを読み込む
    /// </summary>
    protected override void LoadEffect()
    {
        Singleton<EffectManager>.I.LoadEffect(BEAM_EFFECT_PATH, 1);
        Singleton<EffectManager>.I.LoadEffect(BEAM_HIT_EFFECT_PATH, 1);
        
        // Both effects are created once here and stored in base-class fields; the beam controller
        // is read from the beam effect.
        _beamEffect = Singleton<EffectManager>.I.CreateEffect(BEAM_EFFECT_PATH);
        _hitEffect = Singleton<EffectManager>.I.CreateEffect(BEAM_HIT_EFFECT_PATH);
        _beamController = _beamEffect.GetComponent<ContinuousBeamController>();

        // このタイミングで作っておかないと、初回の作成がぎこちなくなることが多い
        _beamEffect.gameObject.SetActive(false);
        _hitEffect.gameObject.SetActive(false);

        base.LoadEffect();
    }

    /// <summary>
    /// The hit sound plays before the base hit handling.
    /// </summary>
    protected override void OnHit(StageObjectBase hit)
    {
        Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Metor);

        base.OnHit(hit);
    }

    /// <summary>
    /// スラスキリースキル開始時に呼ばれます
    /// </summary>
    public override void Pull()
    {
        // Plays the custom pull sound advertised by UseCustomPullSE, then runs the base pull
        // logic.
        Singleton<Sounds>.I.PlaySkillSE( Singleton<Sounds>.I.SkillSE.Skill_Pull_FireBeam );

        base.Pull();
    }

}
