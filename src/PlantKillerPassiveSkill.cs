/// <summary>
/// Targets Plant only; Apply stores the skill rate through Rate, e.g. 20 becomes 0.2.
/// </summary>
public class PlantKillerPassiveSkill : MonsterKillerPassiveSkill
{
	public override bool IsTarget(StageObjectBase character)
	{
		return character is Plant;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		base.Rate = (float)skill.rate;
	}
}
