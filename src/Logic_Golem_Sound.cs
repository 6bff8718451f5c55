/*
 * Golem sound logic: each method plays one golem sound from the owner's SEParam, using the owner
 * cached as Golem in Init.
 */
using UnityEngine;

public class Logic_Golem_Sound : Logic_Monster_Sound
{
	private Golem owner_golem;

	public override void Init( CharacterParameter parameter )
	{
		base.Init( parameter );
		// Init must run before any play method, since every method reads owner_golem.
		owner_golem = (Golem)Owner;
	}

	public void MoveSound()
	{
		this.PlaySE( owner_golem.SEParam.Golem_Move );
	}

	public void AttackSound()
	{
		this.PlaySE( owner_golem.SEParam.Golem_Attack );
	}

	public void StoneAttackSound()
	{
		this.PlaySE( owner_golem.SEParam.Golem_StoneAttack );
	}

	public void StoneAttackWaitSound()
	{
		this.PlaySE( owner_golem.SEParam.Golem_StoneAttackWait );
	}

	public void DestroySound()
	{
		this.PlaySE( owner_golem.SEParam.Golem_Destroy );
	}

	public void DieSound()
	{
		this.PlaySE( owner_golem.SEParam.Golem_Die );	
	}
}
