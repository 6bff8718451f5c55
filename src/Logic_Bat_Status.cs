/*
 * Plays the bat's death effect after the base death handling, but only for a death not flagged
 * die_by_savedata.
 */
using UnityEngine;


public class Logic_Bat_Status : Logic_Monster_Status
{
	public Bat Owner
	{
		get { return (Bat)base.Owner; }
	}

	protected override void Die(bool die_by_savedata = false)
	{
		base.Die(die_by_savedata);

		if (!die_by_savedata)
			Owner.Effect.DieEffect();
	}
}
