/*
 * Turn AI for mini dragons that have no colour-specific AI. Play picks one action per call, and
 * the tail attack trigger subscribed in Awake can queue a tail attack for the next call.
 */
using System.Linq;
using UnityEngine;

public class MiniDragonAI : MonoBehaviour, ICharacterAI
{
	private MiniDragon _owner;
	private bool _tailAttack;

	public TailAttackTrigger TailAttackTrigger { get { return _owner.ComponentCache.GetComponent<TailAttackTrigger>(true); } }

	public void Play()
	{
		// A pending tail attack comes before anything else. The flag is cleared once the operation
		// is sent, so each trigger yields one tail attack.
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
			// 75 is passed to the lottery. The true branch charges toward the nearest opponent and
			// the other branch starts a breath, which a later Play call in MINI_DRAGON_BREATH_WAIT
			// turns into the attack.
			if (lottery.TrueOrNot(75))
			{
				var target = StageObjectUtils.NearestOpponent(_owner);
				if (target == null)
				{
					// With no opponent, an empty state operation is sent and the turn ends.
					_owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
					return;
				}
				var path = StageObjectUtils.FindPath(_owner, target);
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
		// The trigger also sets the speed counter priority to 10.
		_owner.SpeedCounter.Priority = 10;
		_tailAttack = true;
	}
}
