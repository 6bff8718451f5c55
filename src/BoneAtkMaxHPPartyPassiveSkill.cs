/*
 * Party skill limited to Bone material that applies the bone attack skill and then the bone max HP
 * skill, with attack and HP combined in its StatusUp flags.
 */
using System;
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack | StatusUp.Type.HP)]
[PartyPassiveSkill]
[MaterialTypeLimitation(MaterialTypeLimitation.Type.Bone)]
public class BoneAtkMaxHPPartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(BoneAtkPassiveSkill),
				typeof(BoneMaxHPPassiveSkill)
			};
		}
	}
}
