/// <summary>
/// Adds a BUFF_TYPE.MOVE buff to the target, built from skill.rate cast to float.
/// </summary>
public class MoveBuffPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		Buff buff = new Buff((float)skill.rate, 1, true, -1);

		target.Buff.AddBuff(BUFF_TYPE.MOVE, buff);
	}
}
