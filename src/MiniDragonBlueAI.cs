/*
 * Same turn logic as MiniDragonAI, used for blue and king blue dragons. The only difference is
 * that the charge-or-breath lottery receives 50 instead of 75.
 */
using System.Linq;
using UnityEngine;

public class MiniDragonBlueAI : MonoBehaviour, ICharacterAI
{
	private MiniDragon _owner;
	private bool _tailAttack;

	public TailAttackTrigger TailAttackTrigger { get { return _owner.ComponentCache.GetComponent<TailAttackTrigger>(true); } }

	public void Play()
	{
		// A queued tail attack is handled first and then cleared, so one trigger gives one attack.
		if (_tailAttack)
		{
			_owner.Operator.ExecuteOperations(new MiniDragonTailAttackOperation { Targets = TailAttackTrigger.Targets.ToArray() });
			_tailAttack = false;
		}
		else if (_owner.State.Current == Logic_Character_State.STATE.MINI_DRAGON_BREATH_WAIT)
		{
			_owner.Operator.ExecuteOperations(new CharacterStateOperation { State = Logic_Character_State.STATE.MINI_DRAGON_BREATH_ATTACK });
		}
		else
		{
			var lottery = new UnityRandomLottery();
			if (lottery.TrueOrNot(50))
			{
				var target = StageObjectUtils.NearestOpponent(_owner);
				if (target == null)
				{
					// No opponent found: send an empty state operation and end the turn.
					_owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
					return;
				}
				var path = StageObjectUtils.FindPath(_owner, target);
				// The charge aims at path[1] of the path to the nearest opponent.
				_owner.Operator.ExecuteOperations(new MiniDragonChargeMoveOperation { TargetPoint = path[1] });
			}
			else
			{
				_owner.Operator.ExecuteOperations(new CharacterStateOperation { State = Logic_Character_State.STATE.MINI_DRAGON_BREATH_START });
			}
		}
	}

	private void Awake()
	{
		_owner = UnityUtils.GetComponent<MiniDragon>(this, true);
		TailAttackTrigger.Triggered += TailAttackTriggered;
	}

	private void TailAttackTriggered(object sender, System.EventArgs e)
	{
		// Setting priority 10 and the flag together is what makes the next Play call run the tail
		// attack.
		_owner.SpeedCounter.Priority = 10;
		_tailAttack = true;
	}
}
