/// <summary>
/// Wolf sounds, read from the owner's SEParam, which is cast once in Init.
/// </summary>
public class Logic_Wolf_Sound : Logic_Monster_Sound
{
	private Wolf owner_wolf;

	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		owner_wolf = (Wolf)Owner;
	}

	protected override string IdleSE { get { return owner_wolf.SEParam.Idle; } }

	protected override string DamageSE { get { return owner_wolf.SEParam.Damage; } }

	protected override string DieSE { get { return owner_wolf.SEParam.Dead; } }

	public void HowlSE() { PlaySE(owner_wolf.SEParam.Howl); }

	public void BiteAttackSE() { PlaySE(owner_wolf.SEParam.BiteAttack); }

	public void BiteMoveSE() { PlaySE(owner_wolf.SEParam.BiteMove); }

	public void ChargeStartSE() { PlaySE(owner_wolf.SEParam.ChargeStart); }
}
