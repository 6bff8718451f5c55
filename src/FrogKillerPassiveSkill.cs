/// <summary>
/// Targets Frog only; Apply stores the skill rate through Rate, e.g. 20 becomes 0.2.
/// </summary>
public class FrogKillerPassiveSkill : MonsterKillerPassiveSkill
{
	public override bool IsTarget(StageObjectBase character)
	{
		return character is Frog;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		base.Rate = (float)skill.rate;
	}
}
