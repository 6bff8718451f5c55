/*
 * Names the attack buff as FirstType and the quick-move skill as SecondType; only attack is tagged
 * as a status up.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Attack)]
public class AtkQuickDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(AttackBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(QuickMovePassiveSkill); } }
}
