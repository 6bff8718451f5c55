/*
 * Chooses the drain bat's move each turn. It sorts living, not-eaten friendly characters by
 * squared distance and ends the turn when there are none. With one target, or when a target is out
 * of range, it picks between a sonic attack and a close attack by chance. A close attack picks a
 * special variant from HP-dependent rates, then moves the bat along a path carrying a bit mask.
 */
using System.Linq;
using UnityEngine;

public class DrainBatAI : MonoBehaviour, ICharacterAI
{
	private DrainBat _owner;

	private float SonicAttackThreshold;
	private float SonicAttackThresholdP2;

	private float maxHP;
	private float currentHP;

	public void Play()
	{
		var sortedPlayers = StageObjectUtils.Friends(StageObjectManager.I.NonReserveCharacters).Alive()
			.Where(player => !player.Status.IsEatenByMonster).ToArray()
			.Select(player => new {player, distance = (player.CacheTrans.position - _owner.CacheTrans.position).sqrMagnitude}).OrderBy(a => a.distance).Select(a => a.player)
			.ToArray();

		if (!sortedPlayers.Any())
		{
			_owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
			return;
		}

		var first = sortedPlayers.First();
		var last = sortedPlayers.Last();

		// The squared distances are compared against the squared threshold from Awake, so no
		// square root is needed.
		var distance0 = (first.CacheTrans.position - _owner.CacheTrans.position).sqrMagnitude;
		var distance1 = (last.CacheTrans.position - _owner.CacheTrans.position).sqrMagnitude;

		if (sortedPlayers.Length == 1)
		{
			var attackTarget = first;
			var sonicAttackProb = new UnityRandomLottery();
			if (sonicAttackProb.TrueOrNot(40)) // 40%でソニック攻撃
				_owner.Operator.ExecuteOperations(new BatSonicAttackOperation {AttackTarget = attackTarget});
			else
				LotteryAttack(attackTarget); // 残りの確率で近接攻撃
		}
		else
		{
			// When both the nearest and the farthest target are in range, the nearest one always
			// gets a close attack.
			if (distance0 < SonicAttackThresholdP2 && distance1 < SonicAttackThresholdP2)
			{
				LotteryAttack(first);
			}
			else
			{
				// The nearest target is used unless it is in range, in which case the out-of-range
				// farthest one is chosen. For example, with threshold 5 (25 squared), distances 16
				// and 49 pick the farthest.
				var target = first;
				if (distance0 < SonicAttackThresholdP2)
					target = last;

				var sonicAttackProb = new UnityRandomLottery();
				if (sonicAttackProb.TrueOrNot(70)) // 70%でソニック攻撃
					_owner.Operator.ExecuteOperations(new BatSonicAttackOperation {AttackTarget = target});
				else
					LotteryAttack(target); // 30%で近接攻撃
			}
		}
	}

	private void LotteryAttack(CharacterBase target)
	{
		currentHP = _owner.GetStats().HP;

		// maxHP is the HP read in Awake, so half of that value splits the normal rates from the
		// _LOW rates.
		var hpRate = currentHP / maxHP;

		int spAttackRate;
		int spComboRate;
		int spSkillRate;

		if (hpRate >= 0.5f)
		{
			spAttackRate = _owner.GetParameter(DrainBat.ATTACK_NUMBERS_EX.SP_ATTACK_RATE, 0);
			spComboRate = _owner.GetParameter(DrainBat.ATTACK_NUMBERS_EX.SP_COMBO_RATE, 0);
			spSkillRate = _owner.GetParameter(DrainBat.ATTACK_NUMBERS_EX.SP_SKILL_RATE, 0);
		}
		else
		{
			spAttackRate = _owner.GetParameter(DrainBat.ATTACK_NUMBERS_EX.SP_ATTACK_RATE_LOW, 0);
			spComboRate = _owner.GetParameter(DrainBat.ATTACK_NUMBERS_EX.SP_COMBO_RATE_LOW, 0);
			spSkillRate = _owner.GetParameter(DrainBat.ATTACK_NUMBERS_EX.SP_SKILL_RATE_LOW, 0);
		}

		// The normal attack gets whatever is left of 100; for example, rates 20, 10 and 10 leave
		// 60.
		var normalRate = 100 - (spAttackRate + spComboRate + spSkillRate);

		// The order fixes the mask built in CloseRangeAttack: index 1 (spAttack) gives 0x1, 2
		// (skill) gives 0x2 and 3 (combo) gives 0x4.
		var switchRate = new double[]
		{
			normalRate,
			spAttackRate,
			spSkillRate,
			spComboRate,
		};

		CloseRangeAttack(target, switchRate);
	}

	private void CloseRangeAttack(CharacterBase target, double[] switchRate)
	{
		var targetPoints = StageObjectUtils.FindPath(_owner, target);

		var rndSwitch = new UnityRandomLottery();
		var specialAttackIndex = rndSwitch.ChooseIndex(switchRate);

		// Index 0 gives mask 0 and index n gives 1 << (n-1). The bat heads for the second point of
		// the found path.
		_owner.Operator.ExecuteOperations(new BatMoveOperation
			{
				TargetPoint = targetPoints[1],
				SpAttack = specialAttackIndex <= 0 ? 0x0 : 1 << (specialAttackIndex - 1)
			});
	}

	private void Awake()
	{
		_owner = this.GetComponent<DrainBat>(true);

		SonicAttackThreshold = _owner.Parameter.SonicAttackThreshold;
		SonicAttackThresholdP2 = SonicAttackThreshold * SonicAttackThreshold;

		// The HP read here serves as the fixed maximum for every later rate check.
		maxHP = currentHP = _owner.GetStats().HP;
	}
}
