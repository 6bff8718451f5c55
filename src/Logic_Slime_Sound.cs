/// <summary>
/// Maps the generic idle, damage and death sound hooks to the slime's SE parameter set, and adds an
/// attack sound that SlimeAttackState plays when it exits.
/// </summary>
public class Logic_Slime_Sound : Logic_Character_Sound
{
	private Slime owner_slime;

	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		// Cast once here. Every sound property reads SEParam through this field, so none of them
		// work before Init.
		owner_slime = (Slime)Owner;
	}

	protected override string IdleSE => owner_slime.SEParam.Slime_Idle;

	protected override string DamageSE => owner_slime.SEParam.Slime_Damage;

	protected override string DieSE => owner_slime.SEParam.Slime_Die;

	public void AttackSE()
	{
		PlaySE(owner_slime.SEParam.Slime_Attack);
	}
}
