/*
 * Names the attack buff as FirstType and the max HP increase as SecondType; MixedStatusUP tags
 * attack and HP in that order.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[MixedStatusUP(StatusUp.Type.Attack, StatusUp.Type.HP)]
public class AtkMaxHPDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(AttackBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(MaxHPIncreasePassiveSkill); } }
}
