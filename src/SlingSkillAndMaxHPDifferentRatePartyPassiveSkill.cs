/*
 * Names the sling skill buff as FirstType and the max HP increase as SecondType; MixedStatusUP
 * tags the first as None and the second as HP.
 */
using System;
using SkillAttributes;

[PartyPassiveSkill]
[MixedStatusUP(StatusUp.Type.None, StatusUp.Type.HP)]
public class SlingSkillAndMaxHPDifferentRatePartyPassiveSkill : DifferentRatePassiveSkillBase
{
	public override System.Type FirstType { get { return typeof(SlingSkillBuffPassiveSkill); } }
	public override System.Type SecondType { get { return typeof(MaxHPIncreasePassiveSkill); } }
}
