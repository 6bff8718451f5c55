/*
 * Party skill limited to Bone material that applies the bone attack, bone max HP and bone defence
 * skills in that order, flagged for all three stats.
 */
using System;
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack | StatusUp.Type.HP | StatusUp.Type.Defence)]
[MaterialTypeLimitation(MaterialTypeLimitation.Type.Bone)]
[PartyPassiveSkill]
public class BoneAtkMaxHPDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(BoneAtkPassiveSkill),
				typeof(BoneMaxHPPassiveSkill),
				typeof(BoneDefPassiveSkill)
			};
		}
	}
}
