/// <summary>
/// Chooses the mimic's turn. With no opponent it runs a default state operation and ends the turn.
/// Otherwise it queues a charge toward the second point of the path to the nearest opponent.
/// </summary>
public class MimicAI : UnityEngine.MonoBehaviour, ICharacterAI
{
	private Mimic _owner;

	public void Play()
	{
		var targetChara = StageObjectUtils.NearestOpponent( _owner );
		if ( targetChara == null )
		{
			_owner.Operator.ExecuteOperations( new Operation[]
			{
				new CharacterStateOperation(),
				new FinishTurnOperation()
			} );
			return;
		}

		var path = StageObjectUtils.FindPath( _owner, targetChara );
		_owner.Operator.ExecuteOperations( new Operation[]
		{
			new MimicChargeOperation
			{
				// Index 1 is the point after index 0 on the path, so the mimic charges one step
				// along it.
				TargetPoint = path[1]
			}
		} );
	}

	private void Awake()
	{
		_owner = this.GetComponent<Mimic>( true );
	}
}
