/// <summary>
/// Treats only Wolf instances as targets; Apply sets Rate from skill.rate and does not use the
/// target player.
/// </summary>
public class WolfKillerPassiveSkill : MonsterKillerPassiveSkill
{
	public override bool IsTarget(StageObjectBase character)
	{
		return character is Wolf;
	}

	public override void Apply(Player target, SkillModel skill)
	{
		Rate = (float)skill.rate;
	}
}
