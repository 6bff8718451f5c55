/*
 * Names the defence buff as FirstType and the max HP increase as SecondType; MixedStatusUP tags
 * defence and HP in that order.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[MixedStatusUP(StatusUp.Type.Defence, StatusUp.Type.HP)]
public class DefMaxHPDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(DefenceBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(MaxHPIncreasePassiveSkill); } }
}
