/*
 * Names the max HP increase as FirstType and the move buff as SecondType; only HP is tagged as a
 * status up.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.HP)]
public class MaxHPMoveDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(MaxHPIncreasePassiveSkill); } }
	public override System.Type SecondType { get { return typeof(MoveBuffPassiveSkill); } }
}
