/// <summary>
/// Raises the combo damage rate by the skill's rate in percent (read in Logic_Player_Status).
/// </summary>
public class ComboRateBuffPassiveSkill : PassiveSkillBase
{
	public override void Apply(Player target, SkillModel skill)
	{
		target.Buff.AddPermanentBuff(BUFF_TYPE.COMBO_RATE, skill.rate);
	}
}
