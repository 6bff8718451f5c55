/*
 * Gives the Undead Knight a destroy sound. Init caches the owner cast to UndeadKnight so that
 * DestroySound can read that type's sound parameters.
 */
using UnityEngine;

public class Logic_UndeadKnight_Sound : Logic_Monster_Sound
{
	UndeadKnight owner_undeadknight;

	public override void Init ( CharacterParameter parameter )
	{
		base.Init ( parameter );

		owner_undeadknight = ( UndeadKnight )Owner;
	}

	public void DestroySound ()
	{
		PlaySE ( owner_undeadknight.SEParam.UndeadKnight_Destroy );
	}
}
