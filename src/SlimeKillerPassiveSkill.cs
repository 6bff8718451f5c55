/// <summary>
/// Targets Slime only; Apply stores the skill rate through Rate, e.g. 20 becomes 0.2.
/// </summary>
public class SlimeKillerPassiveSkill : MonsterKillerPassiveSkill
{
	public override bool IsTarget(StageObjectBase character)
	{
		return character is Slime;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		base.Rate = (float)skill.rate;
	}
}
