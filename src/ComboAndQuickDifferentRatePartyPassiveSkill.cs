/*
 * Names the combo rate buff as FirstType and the quick-move skill as SecondType; it carries the
 * party attribute but no status-up tag.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
public class ComboAndQuickDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(ComboRateBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(QuickMovePassiveSkill); } }
}
