/// <summary>
/// Targets DarkLightDemon only; Apply stores the skill rate through Rate, which divides by 100.
/// </summary>
public class DarkLightDemonKillerPassiveSkill : MonsterKillerPassiveSkill
{
	public override bool IsTarget(StageObjectBase character)
	{
		return character is DarkLightDemon;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		base.Rate = (float)skill.rate;
	}
}
