/*
 * Applies a given destruction level to the operated golem.
 */
using UnityEngine;

public class GolemDestructionLevelOperation : Operation
{
	public Golem.DESTRUCTION_LEVEL DestructionLevel;

	public override void Execute(Operator opr)
	{
		Golem owner = (Golem)((CharacterOperator)opr).Owner;
		owner.SetDestructionLevel( this.DestructionLevel );
	}
}
