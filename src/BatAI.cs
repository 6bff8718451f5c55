/*
 * Chooses the bat's action each turn. Awake caches the owner, the squared sonic-attack threshold
 * and starting HP. Play sorts the living, uncaptured friendly characters by squared distance, then
 * issues either a sonic attack operation or a move operation that ends in a normal or special
 * attack. LotteryAttack raises the special-attack chance once HP drops below half.
 */
using UnityEngine;
using System.Linq;


public class BatAI : MonoBehaviour, ICharacterAI
{
	Bat _owner;

	float SonicAttackThreshold;
	/// <summary>
	/// Stored squared so it compares directly with sqrMagnitude distances without square roots.
	/// </summary>
	float SonicAttackThresholdP2;

	/// <summary>
	/// maxHP is read once in Awake; later HP ratios are taken against it.
	/// </summary>
	float maxHP;
	float currentHP;
	void Awake()
	{
		_owner = this.GetComponent<Bat>(true);
		SonicAttackThreshold = _owner.Parameter.SonicAttackThreshold;
		SonicAttackThresholdP2 = SonicAttackThreshold * SonicAttackThreshold;

		maxHP = currentHP = _owner.GetStats().HP;
	}

	public void Play()
	{
		// 非キャプチャ状態のプレイヤのみを対象とする。
		var actionTargets = StageObjectManager.I.NonReserveCharacters
				.Friends().Alive()
				.Where(player => !player.Status.IsEatenByMonster)
				.ToArray();

		// プレイヤが一人も居なければ、待機行動をとる。
		actionTargets = actionTargets
			.Select(player => new
			{
				player = player,
				distance = (player.CacheTrans.position - _owner.CacheTrans.position).sqrMagnitude
			})
			.OrderBy(a => a.distance)
			.Select(a => a.player)
			.ToArray();
		// With no targets the bat enters the character state and finishes its turn at once.
		if (!actionTargets.Any())
		{
			_owner.Operator.ExecuteOperations(
				new CharacterStateOperation(),
				new FinishTurnOperation());
			return;
		}

		// 最も近いプレイヤと二番目に近いプレイヤを求める。
		var nearest = actionTargets.First();
		// Takes the last entry of the sorted array, the farthest candidate; with a single target
		// it is the same character as nearest.
		var second_nearest = actionTargets.Last();

		var nearest_pow2 = (nearest.CacheTrans.position - _owner.CacheTrans.position).sqrMagnitude;
		var second_nearest_pow2 = (second_nearest.CacheTrans.position - _owner.CacheTrans.position).sqrMagnitude;

		// A lone target gets a 40 percent chance of the sonic attack, otherwise a close-range
		// attack.
		if (actionTargets.Length == 1)
		{
			var target = nearest;
			var lottery = new UnityRandomLottery();
			if (lottery.TrueOrNot(40))
			{
				_owner.Operator.ExecuteOperations(new BatSonicAttackOperation() { AttackTarget = target });
			}
			else
			{
				LotteryAttack(target);
			}
		}
		else if (nearest_pow2 < SonicAttackThresholdP2 && second_nearest_pow2 < SonicAttackThresholdP2)
		{
			// When both picked characters are inside the threshold, the bat always goes in close
			// on the nearest.
			LotteryAttack(nearest);
		}
		else
		{
			// Otherwise sonic has a 70 percent chance, and the target switches to the farthest
			// when the nearest is inside the threshold. With threshold 10 (squared 100), nearest
			// at squared 64 and farthest at 400, the target becomes the farthest.
			var target = nearest;
			if (nearest_pow2 < SonicAttackThresholdP2)
				target = second_nearest;

			var lottery = new UnityRandomLottery();
			if (lottery.TrueOrNot(70))
			{
				_owner.Operator.ExecuteOperations(new BatSonicAttackOperation() { AttackTarget = target });
			}
			else
			{
				LotteryAttack(target);
			}
		}

	}

	void LotteryAttack(CharacterBase target)
	{
		currentHP = _owner.GetStats().HP;
		var rate = currentHP / maxHP;
		// At or above half HP the special-attack chance is 20 percent, below it 50; with 30 of 100
		// HP the rate is 0.3, so 50 is used.
		if (rate >= 0.5f)
		{
			CloseRangeAttack(target, 20);
		}
		else
		{
			CloseRangeAttack(target, 50);
		}
	}

	void CloseRangeAttack(CharacterBase target, float switchRate)
	{
		// SpAttack is 1 when the lottery succeeds and 0 otherwise; BatMoveState uses it to choose
		// which attack operation to issue.
		var points = StageObjectUtils.FindPath(_owner, target);
		var lottery = new UnityRandomLottery();
		var special = lottery.TrueOrNot(switchRate);
		_owner.Operator.ExecuteOperations(new BatMoveOperation()
		{
			TargetPoint = points[1],
			SpAttack = special ? 1 : 0,
		});
	}
}
