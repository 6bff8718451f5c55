/*
 * Decides the golem's action each turn and reacts to its destruction level. Reaching level TWO
 * marks a breakdown: the first turn after that lies down, and the next turn gets up, applies a
 * destruction-level operation and resets the destructor. Otherwise it finishes a pending smash,
 * charges toward the nearest opponent, or starts a new smash.
 */
using UnityEngine;
using System.Linq;

public class GolemAI : MonoBehaviour, ICharacterAI
{
	#region

	private Golem _owner;

	public GolemDestructor GolemDestructor
	{
		get { return _owner.ComponentCache.GetComponent<GolemDestructor>(true); }
	}

	#endregion

	public void Play()
	{
		// At level ONE, adds Atb to the speed counter on every turn.
		if (_owner.DestructionLevel == Golem.DESTRUCTION_LEVEL.ONE)
			_owner.SpeedCounter.AddSpeed(_owner.Parameter.GetAtb());

		if (_breakdown)
		{
			// The Down flag tells which half of the breakdown this turn is: set means the golem is
			// recovering.
			if (_owner.CacheAnimator.GetBool(AnimatorHashes.GetHash("Down")))
			{
				_owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Down"), false);
				
				_breakdown = false;

				var changeOp = new GolemDestructionLevelOperation();
				_owner.Operator.ExecuteOperations(changeOp);

				// ダウン復帰後は待機モーションに移行しなければならないためここで一度ステートを入れる
				_owner.Operator.ExecuteOperations(new CharacterStateOperation());

				this.GolemDestructor.ClearLevel();

				// Waits 3 seconds before ending the turn.
				UnityUtils.InvokeAfterSeconds(this, 3.0f, () =>
				{
					_owner.Operator.ExecuteOperations(new FinishTurnOperation());
				});
			}
			else
			{
				// First breakdown turn: lie down, drop the pending smash, and end the turn after 2
				// seconds.
				_owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("SmashStart"), false);
				_owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Down"), true);

				_owner.AbortStoneAttack();

				_owner.Operator.ExecuteOperations(new CharacterStateOperation());
				UnityUtils.InvokeAfterSeconds(this, 2.0f, () =>
				{
					_owner.Operator.ExecuteOperations(new FinishTurnOperation());
				});
			}
		}
		else
		{
			if(_owner.State.Current == Logic_Character_State.STATE.GOLEM_SMASH_WAIT)
			{
				_owner.Operator.ExecuteOperations(new CharacterStateOperation()
				{
					State = Logic_Character_State.STATE.GOLEM_SMASH_ATTACK,
				});
			}
			else
			{
				UnityRandomLottery lottery = new UnityRandomLottery();
				// Charges 70% of the time, and always when more than five stones are standing;
				// otherwise it prepares a smash.
				if (lottery.TrueOrNot(70.0) || _owner.GetAliveStones().Count() > 5)
				{
					var target = StageObjectUtils.NearestOpponent(_owner);
					if (target == null)
					{
						_owner.Operator.ExecuteOperations(
							new CharacterStateOperation(),
							new FinishTurnOperation()
						);

						return;
					}

					var pos = StageObjectUtils.FindPath(_owner, target);

					// Moves toward the path's second point, one step toward the target.
					_owner.Operator.ExecuteOperations(new GolemChargeMoveOperation
					{
						TargetPoint = pos[1],
					});
				}
				else
				{
					PrepareToSmash();
				}
			}
		}
	}

	public void PrepareToSmash()
	{
		_owner.Operator.ExecuteOperations(new CharacterStateOperation() { 
			State = Logic_Character_State.STATE.GOLEM_SMASH_START
		});
	}

	private void Awake()
	{
		_owner = UnityUtils.GetComponent<Golem>(this, true);
		_owner.DestructionLevelChanged += DestructionLevelChanged;
	}

	bool _breakdown = false;

	private void DestructionLevelChanged(object sender, System.EventArgs e)
	{
		// From level TWO on, the next turn starts the breakdown and the speed priority is set to
		// 12.
		if (_owner.DestructionLevel >= Golem.DESTRUCTION_LEVEL.TWO)
		{
			_owner.SpeedCounter.Priority = 12;
			_breakdown = true;
		}
	}
}
