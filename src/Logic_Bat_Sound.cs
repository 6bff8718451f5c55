/// <summary>
/// Maps the monster's idle, damage and death sounds to the bat's SE parameters and adds special and
/// sonic attack sounds. Init must run first, since it caches the owner cast to Bat.
/// </summary>
public class Logic_Bat_Sound : Logic_Monster_Sound
{
	private Bat owner_Bat;

	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		owner_Bat = (Bat)Owner;
	}

	protected override string IdleSE { get { return owner_Bat.SEParam.Bat_Idle; } }

	protected override string DamageSE { get { return owner_Bat.SEParam.Bat_Damage; } }

	protected override string DieSE { get { return owner_Bat.SEParam.Bat_Die; } }

	public void SpAttackSE()
	{
		PlaySE(owner_Bat.SEParam.Bat_Sp_Attack);
	}
	public void SonicAttackSE()
	{
		PlaySE(owner_Bat.SEParam.Bat_Sonic_Attack);
	}}
