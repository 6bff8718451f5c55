/*
 * Plays the enemy-erase battle sound, then runs the base die-state entry.
 */
using UnityEngine;

public class HumanDieState : State_Character_Die {

	public override void OnEnter()
	{
		Singleton<Sounds>.I.PlayBattleSE(Singleton<Sounds>.I.BattleSE.Enemy_Erase);
		
		base.OnEnter();
	}
}
