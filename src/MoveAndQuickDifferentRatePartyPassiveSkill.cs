/*
 * Names the move buff as FirstType and the quick-move skill as SecondType; it carries the party
 * attribute but no status-up tag.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
public class MoveAndQuickDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(MoveBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(QuickMovePassiveSkill); } }
}
