/*
 * Picks the mushroom's action each turn. If any small mushroom has a friend nearby, those
 * mushrooms explode. Otherwise there is a 50% chance of jumping at the nearest opponent, and with
 * no opponent the turn simply ends. The remaining case scatters new small mushrooms, using a seed
 * and points captured now.
 */
using System.Linq;
using UnityEngine;

public class MushroomAI : MonoBehaviour, ICharacterAI
{
	Mushroom _owner;

	public void Play()
	{
		var smallMushrooms = _owner.SmallMushroomScatter.GetSmallMushroomsNearPlayer();
		if( smallMushrooms.Any() ){
			_owner.Operator.ExecuteOperations( new MushroomExplosionAttackOperation { SmallMushrooms = smallMushrooms } );
		}
		else if( Random.value <= 0.5f ){
			CharacterBase target = StageObjectUtils.NearestOpponent( _owner );
			if( target != null ) _owner.Operator.ExecuteOperations( new MushroomJumpAttackOperation { Target = target } );
			else _owner.Operator.ExecuteOperations( new CharacterStateOperation(), new FinishTurnOperation() );
		}
		else {
			// The seed and points are packed into the operation, so execution uses the values
			// chosen here.
			_owner.Operator.ExecuteOperations( new MushroomScatterAttackOperation {
				RandomSeed = _owner.GetRandomSeed(),
				points =_owner.SmallMushroomScatter.Points.ToArray()
			} );
		}
	}

	void Awake()
    {
		_owner = GetComponent<Mushroom>();
    }
}
