/*
 * Chooses a dark mini dragon's action each turn. A pending tail attack, raised by the trigger's
 * event, takes priority and is consumed. A dragon already in breath wait releases its breath.
 * Otherwise a 50% roll picks between charging one path step toward the nearest opponent and
 * starting a breath wind-up.
 */
using System.Linq;
using UnityEngine;

public class MiniDragonDarkAI : MonoBehaviour, ICharacterAI
{
    MiniDragon _owner;
    bool _tailAttack;

    public TailAttackTrigger TailAttackTrigger
    {
        get { return _owner.ComponentCache.GetComponent<TailAttackTrigger>(true); }
    }

    public void Play()
    {
		if( _tailAttack )
		{
			_owner.Operator.ExecuteOperations( new MiniDragonTailAttackOperation(){ Targets = TailAttackTrigger.Targets.ToArray() } );
			_tailAttack = false;
		}
		else
		{
			if( _owner.State.Current == Logic_Character_State.STATE.MINI_DRAGON_BREATH_WAIT )
			{
				_owner.Operator.ExecuteOperations(
					new CharacterStateOperation{ State = Logic_Character_State.STATE.MINI_DRAGON_BREATH_ATTACK	}
				);
			}
			else
			{
				var rand = new UnityRandomLottery();
				if ( rand.TrueOrNot( 50 ) ) {
		            var targetOwner = StageObjectUtils.NearestOpponent(_owner);
		            // With no opponent, an empty state operation and a finish are sent so the turn
		            // still ends.
		            if ( targetOwner == null )
		            {
		                _owner.Operator.ExecuteOperations(
		                    new CharacterStateOperation(),
		                    new FinishTurnOperation());
		                return;
		            }
		            
					var path = StageObjectUtils.FindPath(_owner, targetOwner);
					// path[1] is the first step after the start point, so the path is expected to
					// hold at least two points.
					_owner.Operator.ExecuteOperations(new MiniDragonChargeMoveOperation { TargetPoint = path[1] });
				} else {
					_owner.Operator.ExecuteOperations(
						new CharacterStateOperation{ State = Logic_Character_State.STATE.MINI_DRAGON_BREATH_START }
					);
				}
			}
		}
    }

	void Awake()
	{
		_owner = this.GetComponent<MiniDragon>(true);

		TailAttackTrigger.Triggered += TailAttackTriggered;
	}

	private void TailAttackTriggered( object sender, System.EventArgs e )
	{
		// Sets the speed counter priority to 10 and marks the tail attack, which the next Play
		// carries out against the trigger's current targets.
		_owner.SpeedCounter.Priority = 10;
		_tailAttack = true;
	}
}
