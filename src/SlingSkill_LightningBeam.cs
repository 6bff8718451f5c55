/*
 * A continuous beam skill whose beam and hit effect paths come from the effect manager's
 * parameters. It adds a lightning sound when pulling and a hit sound on each hit, then defers to
 * the base beam behaviour.
 */
using UnityEngine;
using Linear = System.Linq.Enumerable;

public class SlingSkill_LightningBeam : SlingSkill_ContinuousBeamBase
{
	/// <summary>
	/// Returning true signals that this skill plays its own pull sound, which Pull does before
	/// calling the base.
	/// </summary>
	public override bool UseCustomPullSE
	{
		get { return true; }
	}

	protected override string BEAM_EFFECT_PATH
	{
		get { return Singleton<EffectManager>.I.EffectParam.SlingSkill_LightningBeam; }
	}

	protected override string BEAM_HIT_EFFECT_PATH
	{
		get { return Singleton<EffectManager>.I.EffectParam.SlingSkill_LightningBeam_Hit; }
	}

	/// <summary>
	/// Both effects are created once here and left inactive, and the beam controller is taken from
	/// the beam effect. The base LoadEffect runs only after these fields are set.
	/// </summary>
	protected override void LoadEffect()
	{
		Singleton<EffectManager>.I.LoadEffect(BEAM_EFFECT_PATH, 1);
		Singleton<EffectManager>.I.LoadEffect(BEAM_HIT_EFFECT_PATH, 1);
		
		_beamEffect = Singleton<EffectManager>.I.CreateEffect(BEAM_EFFECT_PATH);
		_hitEffect = Singleton<EffectManager>.I.CreateEffect(BEAM_HIT_EFFECT_PATH);
		
		_beamController = _beamEffect.GetComponent<ContinuousBeamController>();
		_beamEffect.gameObject.SetActive(false);
		_hitEffect.gameObject.SetActive(false);
		base.LoadEffect();
	}
	
	protected override void OnHit(StageObjectBase hit)
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.Skill_Hit_LightningBeam);
		base.OnHit(hit);
	}
	
	public override void Pull()
	{
		Singleton<Sounds>.I.PlaySkillSE(Singleton<Sounds>.I.SkillSE.SKill_Lightning);
		base.Pull();
	}
}
