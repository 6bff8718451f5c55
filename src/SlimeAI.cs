/*
 * Decides a slime's turn. With no opponent it ends the turn at once; otherwise it issues a charge
 * toward the second point of the path to the nearest opponent.
 */
using UnityEngine;

public class SlimeAI : MonoBehaviour, ICharacterAI
{
	private Slime _owner;

	public void Play()
	{
		CharacterBase nearestOpponent = StageObjectUtils.NearestOpponent(_owner);
		if (null == nearestOpponent)
		{
			_owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
			return;
		}
		Vector3[] path = StageObjectUtils.FindPath(_owner, nearestOpponent);
		SlimeChargeOperation operation = new SlimeChargeOperation
		{
			TargetPoint = path[1]
		};
		_owner.Operator.ExecuteOperations(operation);
	}

	private void Awake()
	{
		// Resolved once in Awake; Play depends on it being set.
		_owner = UnityUtils.GetComponent<Slime>(this, true);
	}
}
