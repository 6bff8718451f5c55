/*
 * The bee's wait state, which freezes the owner's rigidbody each time it is entered.
 */
using UnityEngine;

public class State_Bee_Wait : State<CharacterBase>
{    
	public override void OnEnter()
	{
		Owner.FreezeRigidbody();
	}
}
