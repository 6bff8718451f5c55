/// <summary>
/// Targets UndeadKnight only; Apply stores the skill rate through Rate, which divides by 100.
/// </summary>
public class UndeadKnightKillerPassiveSkill : MonsterKillerPassiveSkill
{
	public override bool IsTarget(StageObjectBase character)
	{
		return character is UndeadKnight;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		base.Rate = (float)skill.rate;
	}
}
