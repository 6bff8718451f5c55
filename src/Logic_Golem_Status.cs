/*
 * Golem status: on death it plays the golem die sound unless dying from save data.
 */
using UnityEngine;

public class Logic_Golem_Status : Logic_Monster_Status
{
	public Golem Owner
	{
		get
		{
			return (Golem)base.Owner;
		}
	}

	protected override void Die(bool die_by_savedata = false)
	{
		base.Die( false );

		if (!die_by_savedata)
		{
			Owner.Sound.DieSound();
		}
	}
}
