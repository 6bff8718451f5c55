/// <summary>
/// Supplies Minotaur sound effect names to the monster sound logic. The idle, damage and die clips
/// come from the owner's SE parameters through overridden properties. ChargeSE plays the Attack
/// clip, AttackSE plays the Hit clip, and RageSE plays the Rage clip. Init must run before any of
/// these, because it caches the owner cast to Minotaur.
/// </summary>
public class Logic_Minotaur_Sound : Logic_Monster_Sound
{
	private Minotaur owner_Minotaur;

	public Logic_Minotaur_Sound()
	{
	}

	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		owner_Minotaur = (Minotaur)this.Owner;
	}

	protected override string IdleSE
	{
		get
		{
			return owner_Minotaur.SEParam.Minotaur_Idle;
		}
	}

	protected override string DamageSE
	{
		get
		{
			return owner_Minotaur.SEParam.Minotaur_Damage;
		}
	}

	protected override string DieSE
	{
		get
		{
			return owner_Minotaur.SEParam.Minotaur_Die;
		}
	}

	public void ChargeSE()
	{
		this.PlaySE(owner_Minotaur.SEParam.Minotaur_Attack);
	}

	public void AttackSE()
	{
		this.PlaySE(owner_Minotaur.SEParam.Minotaur_Hit);
	}

	public void RageSE()
	{
		this.PlaySE(owner_Minotaur.SEParam.Minotaur_Rage);
	}
}
