/*
 * Chooses and issues the wind dragon's action for each turn as operations on its owner. Play first
 * checks for living friendly characters, then issues a next-turn operation followed by at most one
 * of a summon, a pending tail attack or a weighted random action. A tail attack is armed through
 * the TailAttackTrigger event hooked in Awake, which saves speed and raises priority, and the
 * following Play consumes the flag. When the dragon dies, every living enemy of the summon type is
 * dealt a lethal hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WindDragonAI : MonoBehaviour, ICharacterAI, ICharacterDeathHandler
{
	public enum ActionType
	{
		FLUTTER,
		BREATH,
		TORNADO,
		MAX
	}

	private WindDragon _owner;

	/// <summary>
	/// Action weights by HP band: row 0 at half HP or more, row 1 below; columns follow the
	/// ActionType order. LoadActionRate overwrites these before every weighted action.
	/// </summary>
	private int[,] ACTION_TABLE = new int[,]
	{
		{
			50,
			30,
			20
		},
		{
			20,
			40,
			40
		}
	};

	private CHARA_TYPE m_summonCharaType = CHARA_TYPE.MINI_DRAGON_BLUE;

	private UnityRandomLottery m_lottery = new UnityRandomLottery();

	private bool _tailAttackNextTurn;

	private float _prevSpeed;

	public TailAttackTrigger TailAttackTrigger
	{
		get
		{
			return _owner.ComponentCache.GetComponent<TailAttackTrigger>(true);
		}
	}

	public void Play()
	{
		// With no living friendly non-reserve character left, the dragon just waits and ends its
		// turn.
		if (!StageObjectUtils.Alive<CharacterBase>(StageObjectUtils.Friends<CharacterBase>(StageObjectManager.I.NonReserveCharacters)).Any<CharacterBase>())
		{
			_owner.State.Change(Logic_Character_State.STATE.WAIT, true);
			_owner.Operator.ExecuteOperations(new Operation[]
			{
				new FinishTurnOperation()
			});
		}
		else
		{
			_owner.Operator.ExecuteOperations(new Operation[]
			{
				new DragonNextTurnOperation()
			});
			int summonCount = this.CheckSummon();
			// Summoning takes the whole action; tail attack and the weighted pick are only tried
			// when no summon happened.
			if (summonCount > 0)
			{
				int randomSeed = _owner.GetRandomSeed();
				// The seed is sent together with the positions it produced.
				System.Random random = new System.Random(randomSeed);
				Vector3[] summonPositions = AIUtil.GridPointsSpherePlacableRandTake(Singleton<Stage>.I, 1f, 1f, 1f, random, summonCount);
				this._owner.Operator.ExecuteOperations(new Operation[]
				{
					new DragonSummonOperation
					{
						SummonType = this.m_summonCharaType,
						RandomSeed = randomSeed,
						SummonPositions = summonPositions
					}
				});
			}
			else if (this._tailAttackNextTurn)
			{
				this._owner.Operator.ExecuteOperations(new Operation[]
				{
					new DragonTailAttackOperation
					{
						Targets = this.TailAttackTrigger.Targets.ToArray<CharacterBase>()
					}
				});
				// Adds back the speed saved when the trigger fired, then disarms the tail attack.
				this._owner.SpeedCounter.AddSpeed(this._prevSpeed);
				this._tailAttackNextTurn = false;
			}
			else
			{
				this.LoadActionRate();
				this.ExecuteNextAction();
			}
		}
	}

	/// <summary>
	/// Hooks the trigger once; the handler arms the tail attack for the next Play.
	/// </summary>
	private void Awake()
	{
		this._owner = base.GetComponent<WindDragon>();
		this.TailAttackTrigger.Triggered += new EventHandler(this.TailAttackTriggered);
	}

	private void LoadActionRate()
	{
		this.ACTION_TABLE[0, 0] = this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.FLUTTER_RATE_1, 50);
		this.ACTION_TABLE[1, 0] = this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.FLUTTER_RATE_2, 20);
		this.ACTION_TABLE[0, 1] = this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.BREATH_RATE_1, 30);
		this.ACTION_TABLE[1, 1] = this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.BREATH_RATE_2, 40);
		this.ACTION_TABLE[0, 2] = this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.TORNADO_RATE_1, 20);
		this.ACTION_TABLE[1, 2] = this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.TORNADO_RATE_2, 40);
	}

	/// <summary>
	/// Picks an action by weight from the HP row; e.g. at 40% HP with default slots the chances are
	/// 20 : 40 : 40.
	/// </summary>
	private WindDragonAI.ActionType GetNextActionType()
	{
		WindDragonAI.ActionType result = WindDragonAI.ActionType.FLUTTER;
		float normalizedHP = this._owner.Status.NormalizedHP;
		int hpRow;
		if (normalizedHP >= 0.5f)
		{
			hpRow = 0;
		}
		else
		{
			hpRow = 1;
		}
		result = (WindDragonAI.ActionType)this.m_lottery.ChooseIndex(new double[]
		{
			this.ACTION_TABLE[hpRow, 0],
			this.ACTION_TABLE[hpRow, 1],
			this.ACTION_TABLE[hpRow, 2]
		});
		return result;
	}

	/// <summary>
	/// Returns how many minions to summon, or 0. With the default slots (max 7, middle 5, min 3) a
	/// count of 4 enemies of the summon type uses SUMMON_RATE_2 for TrueOrNot and, on success,
	/// summons 7 - 4 = 3; from 7 upward nothing is summoned.
	/// </summary>
	private int CheckSummon()
	{
		IEnumerable<CharacterBase> enemies = StageObjectUtils.Enemies<CharacterBase>(StageObjectManager.I.NonReserveCharacters);
		int minionCount = 0;
		foreach (CharacterBase enemy in enemies)
		{
			if (enemy.CharacterType == this.m_summonCharaType)
			{
				minionCount++;
			}
		}
		if (minionCount < this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.SUMMON_CNT_MAX, 7))
		{
			int summonChance = 0;
			if (minionCount >= this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.SUMMON_CNT_MIDDLE, 5))
			{
				summonChance = this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.SUMMON_RATE_1, 5);
			}
			else if (minionCount >= this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.SUMMON_CNT_MIN, 3))
			{
				summonChance = this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.SUMMON_RATE_2, 10);
			}
			else
			{
				summonChance = this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.SUMMON_RATE_3, 25);
			}
			if (this.m_lottery.TrueOrNot(summonChance))
			{
				return this._owner.GetParameter(WindDragon.ATTACK_NUMBERS.SUMMON_CNT_MAX, 7) - minionCount;
			}
		}
		return 0;
	}

	private void ExecuteNextAction()
	{
		WindDragonAI.ActionType nextActionType = this.GetNextActionType();
		switch (nextActionType)
		{
		case WindDragonAI.ActionType.TORNADO:
		{
			int randomSeed = this._owner.GetRandomSeed();
			System.Random random = new System.Random(randomSeed);
			// The meteor action always takes 6 placeable positions, drawn with a seeded generator.
			Vector3[] meteorPositions = AIUtil.GridPointsSpherePlacableRandTake(Singleton<Stage>.I, 1f, 1f, 1f, random, 6);
			this._owner.Operator.ExecuteOperations(new Operation[]
			{
				new DragonMeteorOperation
				{
					RandomSeed = randomSeed,
					MeteorPositions = meteorPositions
				}
			});
			break;
		}
		case WindDragonAI.ActionType.BREATH:
			this._owner.Operator.ExecuteOperations(new Operation[]
			{
				new DragonFireBallOperation
				{
					RandomSeed = this._owner.GetRandomSeed(),
					Elements = 768
				}
			});
			break;
		case WindDragonAI.ActionType.FLUTTER:
		default:
			this._owner.Operator.ExecuteOperations(new Operation[]
			{
				new DragonFlutterOperation
				{
					// Flutters in the opposite direction to one randomly chosen living friendly
					// character.
					MoveDir = -StageObjectUtils.DirectionForTarget(this._owner, StageObjectUtils.Friends<CharacterBase>(StageObjectManager.I.NonReserveCharacters).Alive<CharacterBase>().ChooseOne<CharacterBase>(null))
				}
			});
			break;
		}
	}

	/// <summary>
	/// Priority 10 and the current speed are saved here; Play restores the speed after the tail
	/// attack.
	/// </summary>
	private void TailAttackTriggered(object sender, EventArgs e)
	{
		this._owner.SpeedCounter.Priority = 10;
		this._tailAttackNextTurn = true;
		this._prevSpeed = this._owner.SpeedCounter.CurrentSpeed;
	}

	/// <summary>
	/// Kills every living enemy of the summon type with an attack of 100 times its max HP, sending
	/// it into the damage state with no damage number shown.
	/// </summary>
	public void OnCharacterDie(CharacterBase owner)
	{
		CharacterBase[] livingEnemies = StageObjectUtils.Alive<CharacterBase>(StageObjectUtils.Enemies<CharacterBase>(StageObjectManager.I.Characters)).ToArray<CharacterBase>();
		for (int i = 0; i < livingEnemies.Length; i++)
		{
			CharacterBase charaBase = livingEnemies[i];
			if (charaBase.CharacterType == this.m_summonCharaType)
			{
				AttackInfo atkinfo = new AttackInfo
				{
					Attack = charaBase.Parameter.GetMaxHP() * 100f
				};
				DirectDamageOperation op = owner.CreateDamageOperation(charaBase, atkinfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DONT_SHOW_DAMAGE, 0f, 0f, null);
				charaBase.Operator.ExecuteOperations(new Operation[]
				{
					op
				});
			}
		}
	}
}
