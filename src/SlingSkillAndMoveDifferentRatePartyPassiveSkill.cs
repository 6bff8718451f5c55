/*
 * Names the sling skill buff as FirstType and the move buff as SecondType; it carries the party
 * attribute but no status-up tag.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
public class SlingSkillAndMoveDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(SlingSkillBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(MoveBuffPassiveSkill); } }
}
