/*
 * Names the combo rate buff as FirstType and the attack buff as SecondType; MixedStatusUP tags the
 * first as None and the second as Attack.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[MixedStatusUP(StatusUp.Type.None, StatusUp.Type.Attack)]
public class ComboAndAtkDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(ComboRateBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(AttackBuffPassiveSkill); } }
}
