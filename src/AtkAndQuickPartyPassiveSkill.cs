/*
 * Party skill that applies the quick-move skill and then the attack buff, tagged as raising
 * attack.
 */
using SkillAttributes;

[PartyPassiveSkill]
[StatusUp(StatusUp.Type.Attack)]
public class AtkAndQuickPartyPassiveSkill : MixedPassiveSkillBase
{
	public override System.Type[] mixTypes
	{
		get
		{
			return new System.Type[]
			{
				typeof(QuickMovePassiveSkill),
				typeof(AttackBuffPassiveSkill)
			};
		}
	}
}
