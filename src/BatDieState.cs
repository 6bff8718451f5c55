/*
 * Die state for the bat; all behaviour comes from the base class.
 */
using UnityEngine;

public class BatDieState : State_Character_Die
{
	public new	Bat		Owner		{ get { return (Bat)base.Owner; } }

	public override void OnEnter()
	{
		base.OnEnter();
	}
}
