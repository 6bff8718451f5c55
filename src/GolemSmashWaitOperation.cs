/*
 * Enters GolemSmashWait with the given stone positions, storing them on the state before the
 * switch so its entry uses them.
 */
using UnityEngine;

public class GolemSmashWaitOperation : Operation
{
	public Vector3[] StonePositions;

	public override void Execute(Operator opr)
	{
		CharacterBase target = ((CharacterOperator)opr).Owner;
		var state = target.ComponentCache.GetComponent<GolemSmashWait>(true);
		state.StonePositions = StonePositions;
		target.State.Change( Logic_Character_State.STATE.GOLEM_SMASH_WAIT, true );
	}
}
