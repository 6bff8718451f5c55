/*
 * Chooses the frog's action once per turn, always running FrogNextTurnOperation first. The checks
 * go in a fixed order: a sleep with turns remaining continues, a warning given last turn becomes
 * the tongue attack, and gel is scattered when none is out. Otherwise a weighted lottery picks one
 * of five actions, and the weight table depends on whether HP is at or below half and whether an
 * opponent is near. The warning flag is a restore field, so OnRestored shows the warning again
 * after loading.
 */
using System.Linq;
using UnityEngine;

[Restorable]
public class StickyFrogAI : MonoBehaviour, ICharacterAI, IRestorationHandler
{
	StickyFrog _owner;

	/// <summary>
	/// Set when the lottery picks the warning, and consumed by the next Play.
	/// </summary>
	[RestoreField("frog_warning")]
	bool _warning;

	public void OnRestored()
	{
		if (_warning)
			_owner.ShowTongueWarning();
	}

	public void Play()
	{
		_owner.Operator.ExecuteOperations(new FrogNextTurnOperation());

		var frogSleepState = this.GetComponent<FrogSleepState>(true);
		// Any non-null remaining count keeps the frog sleeping this turn, ahead of every other
		// rule.
		if (frogSleepState.RemainingTurns != null)
		{
			_owner.Operator.ExecuteOperations(new CharacterStateOperation
			{
				State = Logic_Character_State.STATE.FROG_SLEEP
			});
			return;
		}

		if (_warning)
		{
			// The flag is cleared before the attack runs, so one warning triggers exactly one
			// tongue attack.
			_warning = false;
			_owner.Operator.ExecuteOperations(new CharacterStateOperation
			{
				State = Logic_Character_State.STATE.FROG_TONGUE_ATTACK
			});
			return;
		}

		// With no gel children present, gel is always scattered before any random choice is made.
		if (!_owner.StickyScatter.Children.Any())
		{
			_owner.Operator.ExecuteOperations(new FrogStickyAttackOperation
			{
				RandomSeed = _owner.GetRandomSeed(),
				points = _owner.StickyScatter.Points.ToArray(),
				restTurn = _owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.GEL_REST_TURN, 3),
				speedRate = _owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.GEL_SPEED_RATE, 50)
			});
			return;
		}

		var lottery = new UnityRandomLottery();
		var opponent = StageObjectUtils.NearestOpponent(_owner);
		// Weight positions map to actions: 0 sleep, 1 jump, 2 bubble, 3 tongue warning, 4 gel.
		// Every branch must add exactly five weights in this order.
		var weights = new System.Collections.Generic.List<double>();

		// With the low-HP defaults and an opponent, the weights 20/35/5/35/5 sum to 100, so the
		// jump carries 35 of the 100.
		if (_owner.Status.NormalizedHP <= 0.5f)
		{
			if (opponent)
			{
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.LOW_SLEEP_RATE, 20));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.LOW_JUMP_RATE, 35));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.LOW_BUBBLE_RATE, 5));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.LOW_TONGUE_RATE, 35));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.LOW_GEL_RATE, 5));
			}
			else
			{
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.LOW_NO_PL_SLEEP_RATE, 50));
				// A jump needs an opponent to target, so its weight is zero when no opponent
				// exists.
				weights.Add(0.0);
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.LOW_NO_PL_BUBBLE_RATE, 20));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.LOW_NO_PL_TONGUE_RATE, 10));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.LOW_NO_PL_GEL_RATE, 20));
			}
		}
		else
		{
			if (opponent)
			{
				// At high HP the sleep weight is fixed at zero.
				weights.Add(0.0);
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.HIGH_JUMP_RATE, 60));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.HIGH_BUBBLE_RATE, 10));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.HIGH_TONGUE_RATE, 20));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.HIGH_GEL_RATE, 10));
			}
			else
			{
				weights.Add(0.0);
				weights.Add(0.0);
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.HIGH_NO_PL_BUBBLE_RATE, 25));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.HIGH_NO_PL_TONGUE_RATE, 50));
				weights.Add(_owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.HIGH_NO_PL_GEL_RATE, 25));
			}
		}

		// The returned index chooses the matching case below, so the case numbers must stay
		// aligned with the weight order.
		var index = lottery.ChooseIndex(weights.ToArray());
		switch (index)
		{
			case 0: // 休み
				_owner.Operator.ExecuteOperations(new CharacterStateOperation
				{
					State = Logic_Character_State.STATE.FROG_SLEEP
				});
				break;
			case 1: // 近距離攻撃
				_owner.Operator.ExecuteOperations(new FrogJumpAttackOperation
				{
					Target = opponent
				});
				break;
			case 2: // ばら撒き攻撃
				_owner.Operator.ExecuteOperations(new FrogBubbleAttackOperation
				{
					RandomSeed = _owner.GetRandomSeed(),
					points = _owner.BubbleScatter.Points.ToArray()
				});
				break;
			case 3: // 予告
				// The rotation comes from UnityEngine.Random over 0 to 359, not from the owner's
				// seed like the other operations.
				_owner.Operator.ExecuteOperations(new FrogTongueAttackWarningOperation()
				{
					Rotation = Random.Range(0, 360)
				});
				// Setting the flag makes the next Play run the tongue attack.
				_warning = true;
				break;
			case 4: // ねばねば
				_owner.Operator.ExecuteOperations(new FrogStickyAttackOperation()
				{
					RandomSeed = _owner.GetRandomSeed(),
					points = _owner.StickyScatter.Points.ToArray(),
					restTurn = _owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.GEL_REST_TURN, 3),
					speedRate = _owner.GetParameter(StickyFrog.ATTACK_NUMBERS_EX.GEL_SPEED_RATE, 50)
				});
				break;
		}
	}

	void Awake()
	{
		_owner = this.GetComponent<StickyFrog>(true);
		// Seeds the gel scatter from the owner's seed as soon as the component wakes.
		_owner.StickyScatter.RandomSeed = _owner.GetRandomSeed();
	}
}
