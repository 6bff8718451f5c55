/*
 * Combines two passive skills under one entry. FirstType receives the original model, and
 * SecondType receives a new model whose rate is copied from rate2.
 */
using System;

public abstract class DifferentRatePassiveSkillBase : PassiveSkillBase
{
	public abstract Type FirstType { get; }

	public abstract Type SecondType { get; }

	public override void Apply(Player target, SkillModel skill)
	{
		// This new model has only rate set, so the second skill sees every other field at its
		// default.
		SkillModel time = new SkillModel();
		time.rate = (XorFloat)skill.rate2;
		PassiveSkillUtils.ApplyPassiveSkill(FirstType, target, skill);
		PassiveSkillUtils.ApplyPassiveSkill(SecondType, target, time);
	}
}
