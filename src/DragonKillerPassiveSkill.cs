/// <summary>
/// Targets Dragon or MiniDragon; Apply stores the skill rate through Rate, which divides by 100.
/// </summary>
public class DragonKillerPassiveSkill : MonsterKillerPassiveSkill
{
	public override bool IsTarget(StageObjectBase character)
	{
		return character is Dragon || character is MiniDragon;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		base.Rate = (float)skill.rate;
	}
}
