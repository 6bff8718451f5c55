/*
 * Names the sling skill buff as FirstType and the attack buff as SecondType; MixedStatusUP tags
 * the first as None and the second as Attack.
 */
using SkillAttributes;

[PartyPassiveSkill]
[MixedStatusUP(StatusUp.Type.None, StatusUp.Type.Attack)]
public class SlingSkillAndAtkDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(SlingSkillBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(AttackBuffPassiveSkill); } }
}
