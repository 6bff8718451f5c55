/*
 * AI for a friendly NPC that never acts: each Play resets its character state and immediately
 * finishes its turn.
 */
using UnityEngine;

public class FriendlyNPCAI_NoMove : FriendlyNPCAI
{
	private FriendlyHumanNPC _owner;
	
	public override void Play()
	{
		_owner.Operator.ExecuteOperations(new Operation[]
		{
			new CharacterStateOperation(),
			new FinishTurnOperation(),
		});
	}
	
	private void Awake()
	{
		_owner = GetComponent<FriendlyHumanNPC>();
	}
}
