/*
 * Chooses the dragon boss's action each turn and passes it to the owner's Operator as an
 * operation. Play checks four cases in order. If no living friendly character is left, it ends the
 * turn. If minions are below the cap and a chance roll succeeds, it summons. If a tail attack is
 * pending, it performs it. Otherwise it picks a weighted action from ACTION_TABLE by HP band. The
 * TailAttackTrigger event arms the tail attack between turns and saves the current speed, which
 * Play adds back once the attack runs. When the dragon dies, OnCharacterDie defeats every living
 * minion of the summon type.
 */
using UnityEngine;
using System.Linq;
using System;

public class HolyDragonAI : MonoBehaviour, ICharacterAI, ICharacterDeathHandler
{
	/// <summary>
	/// The enum order must match the table's column order and the order of the arguments to
	/// ChooseIndex, because the chosen index is cast straight back to this type. MAX is not a
	/// column.
	/// </summary>
	public enum ActionType
	{
		FLUTTER,
		FIRE_BALL,
		METEOR,
		ROAR,
		BOMB,
		MAX,
	}

	private HolyDragon _owner;
	/// <summary>
	/// TailAttackTriggered sets this flag, and Play clears it only after performing the tail
	/// attack. A summon turn returns before this check, so the attack waits for a later turn.
	/// </summary>
	private bool _tailAttackNextTurn = false;

	private float _prevSpeed;

	public TailAttackTrigger TailAttackTrigger
	{
		get { return _owner.ComponentCache.GetComponent<TailAttackTrigger>(true); }
	}

	//							Flutter	FireBall	Meteor	Roar	Bomb
	private int[,] ACTION_TABLE = new int[,]
	{
		{50,15,10,15,10},//HP75％以上
		{40,20,10,15,15},//75％～50％
		{25,20,20,15,20},//49％～25％
		{10,25,25,15,25},//24％以下
	};

	/// <summary>
	/// The same type is used to count existing minions, as the type of new summons, and to pick
	/// which minions die with the dragon.
	/// </summary>
	private CHARA_TYPE m_summonCharaType = CHARA_TYPE.MINI_DRAGON_WHITE;
	private UnityRandomLottery m_lottery = new UnityRandomLottery();

	public void Play()
	{
		//キャラがいなくなってしまったら強制終了
		if (!StageObjectUtils.Alive(StageObjectUtils.Friends(StageObjectManager.I.NonReserveCharacters)).Any())
		{
			_owner.State.Change(Logic_Character_State.STATE.WAIT);
			_owner.Operator.ExecuteOperations(new FinishTurnOperation());
			return;
		}


		//召喚
		int summonCount = CheckSummon();
		// summonCount is the number of minions missing below the cap, so the positions requested
		// are enough to refill the field up to SUMMON_CNT_MAX.
		if (summonCount > 0)
		{
			// The seed that picks the positions here is also handed to the operation.
			int randomSeed = _owner.GetRandomSeed();
			var rand = new System.Random(randomSeed);

			var positions = AIUtil.GridPointsSpherePlacableRandTake(Singleton<Stage>.I, 1.0f, 1.0f, 1.0f, rand, summonCount);

			//召喚 
			_owner.Operator.ExecuteOperations(new DragonSummonOperation()
			{
				SummonType = m_summonCharaType,
				RandomSeed = randomSeed,
				SummonPositions = positions
			});
			return;
		}

		//尻尾の攻撃
		if (_tailAttackNextTurn)
		{
			_owner.Operator.ExecuteOperations(new DragonTailAttackOperation()
			{
				Targets = this.TailAttackTrigger.Targets.ToArray()
			});

			// Adds back the speed that was saved when the trigger fired.
			_owner.SpeedCounter.AddSpeed(_prevSpeed);
			_tailAttackNextTurn = false;
			return;
		}

		// The table is refilled from parameters on every action turn, so its initializer only
		// repeats the defaults.
		LoadActionRate();
		ExecuteNextAction();
	}

	private void Awake()
	{
		_owner = GetComponent<HolyDragon>();
		// The TailAttackTrigger property reads _owner, so _owner must be set before this
		// subscription.
		this.TailAttackTrigger.Triggered += new EventHandler(TailAttackTriggered);
	}

	private void LoadActionRate()
	{
		ACTION_TABLE[0, (int)ActionType.FLUTTER] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.FLUTTER_RATE_1, 50);
		ACTION_TABLE[1, (int)ActionType.FLUTTER] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.FLUTTER_RATE_2, 40);
		ACTION_TABLE[2, (int)ActionType.FLUTTER] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.FLUTTER_RATE_3, 25);
		ACTION_TABLE[3, (int)ActionType.FLUTTER] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.FLUTTER_RATE_4, 10);

		ACTION_TABLE[0, (int)ActionType.FIRE_BALL] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.FIRE_BALL_RATE_1, 15);
		ACTION_TABLE[1, (int)ActionType.FIRE_BALL] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.FIRE_BALL_RATE_2, 20);
		ACTION_TABLE[2, (int)ActionType.FIRE_BALL] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.FIRE_BALL_RATE_3, 20);
		ACTION_TABLE[3, (int)ActionType.FIRE_BALL] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.FIRE_BALL_RATE_4, 25);

		ACTION_TABLE[0, (int)ActionType.METEOR] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.METEOR_RATE_1, 10);
		ACTION_TABLE[1, (int)ActionType.METEOR] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.METEOR_RATE_2, 10);
		ACTION_TABLE[2, (int)ActionType.METEOR] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.METEOR_RATE_3, 20);
		ACTION_TABLE[3, (int)ActionType.METEOR] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.METEOR_RATE_4, 25);

		ACTION_TABLE[0, (int)ActionType.ROAR] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.ROAR_RATE_1, 15);
		ACTION_TABLE[1, (int)ActionType.ROAR] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.ROAR_RATE_2, 15);
		ACTION_TABLE[2, (int)ActionType.ROAR] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.ROAR_RATE_3, 15);
		ACTION_TABLE[3, (int)ActionType.ROAR] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.ROAR_RATE_4, 15);

		ACTION_TABLE[0, (int)ActionType.BOMB] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.BOMB_RATE_1, 10);
		ACTION_TABLE[1, (int)ActionType.BOMB] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.BOMB_RATE_2, 15);
		ACTION_TABLE[2, (int)ActionType.BOMB] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.BOMB_RATE_3, 20);
		ACTION_TABLE[3, (int)ActionType.BOMB] = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.BOMB_RATE_4, 25);
	}

	private ActionType GetNextActionType()
	{
		int hpIndex;
		var nextType = ActionType.FLUTTER;

		float normalizedHP = _owner.Status.NormalizedHP;

		// A value exactly on a boundary goes to the higher band: 0.75 uses row 0, 0.5 uses row 1
		// and 0.25 uses row 2. For example, 0.6 picks row 1, with weights 40, 20, 10, 15, 15.
		if (normalizedHP >= 0.75f)
		{
			hpIndex = 0;
		}
		else if (normalizedHP >= 0.5f)
		{
			hpIndex = 1;
		}
		else if (normalizedHP >= 0.25f)
		{
			hpIndex = 2;
		}
		else
		{
			hpIndex = 3;
		}

		// The weights are passed in enum order, and the returned index is cast to ActionType.
		nextType = (ActionType)m_lottery.ChooseIndex(
			ACTION_TABLE[hpIndex, (int)ActionType.FLUTTER],
			ACTION_TABLE[hpIndex, (int)ActionType.FIRE_BALL],
			ACTION_TABLE[hpIndex, (int)ActionType.METEOR],
			ACTION_TABLE[hpIndex, (int)ActionType.ROAR],
			ACTION_TABLE[hpIndex, (int)ActionType.BOMB]
		);

		return nextType;
	}

	private int CheckSummon()
	{
		var enemies = StageObjectUtils.Enemies(StageObjectManager.I.NonReserveCharacters);

		int summonCnt = 0;
		foreach (CharacterBase c in enemies)
		{
			if (c.CharacterType == m_summonCharaType)
			{
				summonCnt++;
			}
		}
		
		// With the defaults (cap 7, middle 5, min 3, rates 5, 10 and 25), 0 minions rolls at 25
		// and asks for 7, and 4 minions rolls at 10 and asks for 3. Likewise, 6 minions rolls at 5
		// and asks for 1, and 7 or more never summons.
		if (summonCnt < _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.SUMMON_CNT_MAX, 7))
		{
			int SummonRate = 0;
			if (summonCnt >= _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.SUMMON_CNT_MIDDLE, 5))
			{
				SummonRate = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.SUMMON_RATE_1, 5);
			}
			else if (summonCnt >= _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.SUMMON_CNT_MIN, 3))
			{
				SummonRate = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.SUMMON_RATE_2, 10);
			}
			else
			{
				SummonRate = _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.SUMMON_RATE_3, 25);
			}

			if (m_lottery.TrueOrNot(SummonRate))
			{
				return _owner.GetParameter(HolyDragon.ATTACK_NUMBERS.SUMMON_CNT_MAX, 7) - summonCnt;
			}
		}

		return 0;
	}

	private void ExecuteNextAction()
	{
		var nextActionType = GetNextActionType();

		switch (nextActionType)
		{
			case ActionType.METEOR:
				{
					int randomSeed = _owner.GetRandomSeed();
					var rand = new System.Random(randomSeed);

					// Six meteor positions are drawn with a generator seeded by the same seed the
					// operation carries.
					var positions = AIUtil.GridPointsSpherePlacableRandTake(Singleton<Stage>.I, 1.0f, 1.0f, 1.0f, rand, 6);
					_owner.Operator.ExecuteOperations(new DragonMeteorOperation()
					{
						RandomSeed = randomSeed,
						MeteorPositions = positions
					});
				}
				break;
			case ActionType.FIRE_BALL:
				_owner.Operator.ExecuteOperations(new DragonFireBallOperation()
				{
					RandomSeed = _owner.GetRandomSeed(),
					Elements = 1024,
				});
				break;
			case ActionType.BOMB:
				_owner.Operator.ExecuteOperations(new DragonBombOperation()
				{
					RandomSeed = _owner.GetRandomSeed()
				});
				break;
			case ActionType.ROAR:
				_owner.Operator.ExecuteOperations(new DragonRoarOperation());
				break;
			case ActionType.FLUTTER:
			// MAX, or any other value not handled above, falls back to a flutter.
			default:
				_owner.Operator.ExecuteOperations(new DragonFlutterOperation());
				break;
		}
	}

	private void TailAttackTriggered(object sender, EventArgs e)
	{
		// Arms the tail attack for the next Play call: it raises the speed counter's priority to
		// 10 and saves the current speed.
		_owner.SpeedCounter.Priority = 10;
		_tailAttackNextTurn = true;
		_prevSpeed = _owner.SpeedCounter.CurrentSpeed;
	}

	public void OnCharacterDie(CharacterBase owner)
	{
		// Only living characters of the summon type are hit. Each gets a damage operation built by
		// the dying dragon and run through the minion's own Operator.
		var miniDragons = StageObjectUtils.Alive(StageObjectUtils.Enemies(StageObjectManager.I.Characters)).ToArray();
		foreach (var miniDragon in miniDragons)
		{
			if (miniDragon.CharacterType != m_summonCharaType) continue;

			var attackInfo = new AttackInfo()
			{
				Attack = miniDragon.Parameter.GetMaxHP() * 100f // HPが0になるくらいならダメージの量はなんでもいい。
			};
			// The flags put the minion into its damage state and hide the damage number.
			var operation = owner.CreateDamageOperation(miniDragon, attackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DONT_SHOW_DAMAGE);
			miniDragon.Operator.ExecuteOperations(operation);
		}
	}
}
