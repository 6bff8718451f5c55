/// <summary>
/// Targets Ballista or BallistaMetal; Apply passes the skill rate to the Rate setter, which divides
/// it by 100.
/// </summary>
public class BallistaKillerPassiveSkill : MonsterKillerPassiveSkill
{
	public override bool IsTarget(StageObjectBase character)
	{
		return character is Ballista || character is BallistaMetal;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		base.Rate = (float)skill.rate;
	}
}
