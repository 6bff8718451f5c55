/// <summary>
/// Targets Bull only; Apply stores the skill rate through Rate, e.g. 20 becomes 0.2.
/// </summary>
public class BullKillerPassiveSkill : MonsterKillerPassiveSkill
{
	public override bool IsTarget(StageObjectBase character)
	{
		return character is Bull;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		base.Rate = (float)skill.rate;
	}
}
