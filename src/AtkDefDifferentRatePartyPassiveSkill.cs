/*
 * Names the attack buff as FirstType and the defence buff as SecondType; MixedStatusUP lists
 * attack and defence in the same order.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[MixedStatusUP(StatusUp.Type.Attack, StatusUp.Type.Defence)]
public class AtkDefDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(AttackBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(DefenceBuffPassiveSkill); } }
}
