/*
 * Names the defence buff as FirstType and the move buff as SecondType; only defence is tagged as a
 * status up.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Defence)]
public class DefMoveDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(DefenceBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(MoveBuffPassiveSkill); } }
}
