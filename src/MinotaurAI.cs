/*
 * Chooses the Minotaur's action each turn by weighted lottery and hands it to the owner's Operator
 * as operations. Play depends on Awake having cached the owner. It targets the nearest opponent
 * and skips the turn if there is none. Below the rage HP threshold and not yet raged, it rages
 * with weight 80; otherwise it moves on to guard handling or the attack-or-guard lottery. While
 * guarding, it counts turns and drops guard after three turns or on GUARD_CANCEL.
 */
using UnityEngine;

public class MinotaurAI : MonoBehaviour, ICharacterAI
{
	private Minotaur _owner;

	private UnityRandomLottery lottery = new UnityRandomLottery();

	public void Play()
	{
		CharacterBase nearestOpponent = StageObjectUtils.NearestOpponent(this._owner);
		if (nearestOpponent == null)
		{
			this.SkipState();
			return;
		}
		Vector3[] path = StageObjectUtils.FindPath(this._owner, nearestOpponent);
		int choice;
		// In this branch, choice 1 skips the turn when guarding; when not guarding it falls
		// through to the normal lottery.
		if (this._owner.isRageHP() && !this._owner.IsRage)
		{
			choice = this.lottery.ChooseIndex(new double[]
			{
				80.0,
				20.0
			});
			if (choice != 0)
			{
				if (choice == 1)
				{
					if (this._owner.Guard)
					{
						this.SkipState();
						return;
					}
				}
			}
			else
			{
				this._owner.Operator.ExecuteOperations(new Operation[]
				{
					new MinotaurRageOperation
					{
						rage = true
					}
				});
				return;
			}
		}
		Vector3 wallPoint;
		Vector3 targetPoint;
		if (this._owner.Guard)
		{
			this._owner.MyTurnCount++;
			// The count increments first, so guard ends on the third guarded turn: counts 1 and 2
			// continue, and count 3 toggles Guard off and resets the count to 0.
			if (this._owner.GuardLevel == Minotaur.GUARD_LEVEL.GUARD_CANCEL || this._owner.MyTurnCount >= 3)
			{
				this._owner.Operator.ExecuteOperations(new Operation[]
				{
					new MinotaurGuardOperation
					{
						Guard = !this._owner.Guard,
						target = nearestOpponent
					}
				});
				this._owner.MyTurnCount = 0;
				return;
			}
			// While guarding, weight 70 charges toward the wall ahead and weight 30 skips the
			// turn.
			choice = this.lottery.ChooseIndex(new double[]
			{
				70.0,
				30.0
			});
			if (choice != 0)
			{
				if (choice == 1)
				{
					this.SkipState();
					return;
				}
			}
			else
			{
				// With no wall hit, the charge point falls back to the current position. The
				// target is then pulled back by the radius along the forward direction.
				if (!AIUtil.IntersectsWithWall(this._owner.GetRay(), out wallPoint))
				{
					wallPoint = this._owner.CacheTrans.position;
				}
				targetPoint = wallPoint - this._owner.CacheTrans.forward * this._owner.Radius;
				this._owner.Operator.ExecuteOperations(new Operation[]
				{
					new MinotaurChargeAttackOperation
					{
						TargetPoint = targetPoint
					}
				});
				return;
			}
			return;
		}
		// Choice 0 attacks. Choice 1 resets the turn count and turns guard on, since Guard is
		// false here after the guarding branch returned.
		choice = this.lottery.ChooseIndex(this._owner.AttackPercent());
		if (choice != 0)
		{
			if (choice == 1)
			{
				this._owner.MyTurnCount = 0;
				this._owner.Operator.ExecuteOperations(new Operation[]
				{
					new MinotaurGuardOperation
					{
						Guard = !this._owner.Guard,
						target = nearestOpponent
					}
				});
				return;
			}
		}
		else
		{
			this.PlayAttack(nearestOpponent, path);
		}
	}

	private void Awake()
	{
		this._owner = UnityUtils.GetComponent<Minotaur>(this, true);
	}

	private void SkipState()
	{
		this._owner.Operator.ExecuteOperations(new Operation[]
		{
			new CharacterStateOperation(),
			new FinishTurnOperation()
		});
	}

	/// <summary>
	/// DARK_MINOTAUR always uses its dark attack on the target. Other types move to path[1], so the
	/// path needs at least two points.
	/// </summary>
	private void PlayAttack(CharacterBase target, Vector3[] path)
	{
		CHARA_TYPE charaType = this._owner.CharacterType;
		if (charaType == CHARA_TYPE.DARK_MINOTAUR)
		{
			this._owner.Operator.ExecuteOperations(new Operation[]
			{
				new MinotaurDarkAttackOperation
				{
					target = target
				}
			});
			return;
		}
		this._owner.Operator.ExecuteOperations(new Operation[]
		{
			new MinotaurMoveOperation
			{
				TargetPoint = path[1]
			}
		});
	}
}
