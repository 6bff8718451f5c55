/*
 * Names the attack buff as FirstType and the move buff as SecondType; only attack is tagged as a
 * status up.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Attack)]
public class AtkMoveDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(AttackBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(MoveBuffPassiveSkill); } }
}
