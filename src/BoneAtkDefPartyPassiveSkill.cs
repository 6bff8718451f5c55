/*
 * Party skill limited to the Bone material type; it applies the bone attack skill and then the
 * bone defence skill, flagged for both stats.
 */
using SkillAttributes;

[StatusUp(StatusUp.Type.Attack | StatusUp.Type.Defence)]
[PartyPassiveSkill]
[MaterialTypeLimitation(MaterialTypeLimitation.Type.Bone)]
public class BoneAtkDefPartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(BoneAtkPassiveSkill),
				typeof(BoneDefPassiveSkill)
			};
		}
	}
}
