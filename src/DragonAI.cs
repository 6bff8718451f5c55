/*
 * Picks the dragon's action for each turn it gets. Play is the entry point: with no living
 * friendly non-reserve character it waits and ends the turn, otherwise it runs a pending tail
 * attack or chooses between a meteor and a fireball operation. The pending tail attack is armed by
 * the TailAttackTrigger event hooked in Awake, which also records the speed to give back
 * afterwards. MeteorCounter is decremented by Play and then read by GetMeteorCondition in the same
 * turn.
 */
using UnityEngine;
using System;
using System.Linq;
using Object = UnityEngine.Object;

public class DragonAI : MonoBehaviour, ICharacterAI
{
	#region Meteor Counter

	/// <summary>
	/// While set, meteors are blocked at 1 or more and forced once it reaches 0 or below, after
	/// which it is cleared; null leaves the choice to the random roll.
	/// </summary>
	public int? MeteorCounter = null;

	#endregion

	private Dragon _owner = null;
	private bool _tailAttackNextTurn = false;
	/// <summary>
	/// Speed captured when the tail attack triggered; Play adds it back after performing the
	/// attack.
	/// </summary>
	private float _prevSpeed = 0;

	public TailAttackTrigger TailAttackTrigger
	{
		get { return _owner.ComponentCache.GetComponent<TailAttackTrigger>(true); }
	}

	public void Play()
	{
		// With no living friend left to target, the dragon only waits and passes its turn.
		if (!StageObjectManager.I.NonReserveCharacters.Friends().Alive().Any())
		{
			_owner.State.Change(Logic_Character_State.STATE.WAIT);
			_owner.Operator.ExecuteOperations(new FinishTurnOperation());
			return;
		}
		
		#region Count Down Meteor Counter

		if (MeteorCounter != null)
		{
			// The decrement comes before GetMeteorCondition, so setting it to 2 gives: first turn
			// 1 (meteor blocked), second turn 0 (meteor forced if the stone and mini-dragon limits
			// allow).
			MeteorCounter--;
		}

		#endregion
		
		if (_tailAttackNextTurn)
		{
			_owner.Operator.ExecuteOperations(new DragonTailAttackOperation()
			{
				Targets = TailAttackTrigger.Targets.ToArray()
			});
			// Restores the speed recorded in TailAttackTriggered so the attack turn does not cost
			// its accumulated speed.
			_owner.SpeedCounter.AddSpeed(_prevSpeed);
			_tailAttackNextTurn = false;
		}
		else
		{
			if (GetMeteorCondition())
			{
				#region Set Meteor Position

				int seed = _owner.GetRandomSeed();
				// Positions come from a generator seeded with the same value handed to the
				// operation.
				System.Random random = new System.Random(seed);

				Vector3[] MeteorPositions = AIUtil.GridPointsSpherePlacableRandTake(
					Stage.I
					, 1
					, 1
					, 1
					, random
					, 6
					);

				#endregion

				_owner.Operator.ExecuteOperations(new DragonMeteorOperation()
				{
					RandomSeed = seed,
					MeteorPositions = MeteorPositions
				});
			}
			else
			{
				DragonFireBallOperation operation = new DragonFireBallOperation();
				operation.RandomSeed = _owner.GetRandomSeed();

				// Fireball element follows the dragon variant; any other type fires with
				// Element.None.
				if (_owner.CharacterType == CHARA_TYPE.DRAGON)
				{
					operation.Elements = Element.Fire;
				}
				else if (_owner.CharacterType == CHARA_TYPE.BLUE_DRAGON)
				{
					operation.Elements = Element.Cold;
				}
				else if (_owner.CharacterType == CHARA_TYPE.HOLY_DRAGON)
				{
					operation.Elements = Element.Holy;
				}
				else if (_owner.CharacterType == CHARA_TYPE.WIND_DRAGON)
				{
					operation.Elements = Element.Wind;
				}
				else
				{
					operation.Elements = Element.None;
				}

				_owner.Operator.ExecuteOperations(operation);
			}
		}
	}

	private void Awake()
	{
		_owner = GetComponent<Dragon>();

		// Must follow the _owner assignment, because the TailAttackTrigger getter reads the
		// owner's component cache.
		TailAttackTrigger.Triggered += TailAttackTriggered;
	}

	private bool GetMeteorCondition()
	{
		MiniDragon[] enemys = StageObjectManager.I.StageObjects.OfType<MiniDragon>().Alive().ToArray();
		DragonStone[] stones = StageObjectManager.I.StageObjects.OfType<DragonStone>().Alive().ToArray();
		
		#region Meteor Counter

		if (MeteorCounter != null)
		{
			if (MeteorCounter >= 1)
			{
				return false;
			}
		}

		#endregion

		// Meteors are only possible with at most 8 living MiniDragons and at most 3 living
		// DragonStones.
		if (enemys.Length <= 8 && stones.Length <= 3)
		{
			#region Meteor Counter

			if (MeteorCounter != null)
			{
				if (MeteorCounter <= 0)
				{
					MeteorCounter = null;
					return true;
				}
			}

			#endregion

			UnityRandomLottery randomLottery = new UnityRandomLottery();

			// Without a counter forcing it, the meteor is decided by this lottery roll.
			return randomLottery.TrueOrNot(50.0);
		}
		else
		{
			return false;
		}
	}

	private void TailAttackTriggered(object sender, EventArgs e)
	{
		// Raises priority and arms the flag so the next Play performs the tail attack.
		_owner.SpeedCounter.Priority = 10;
		_tailAttackNextTurn = true;
		_prevSpeed = _owner.SpeedCounter.CurrentSpeed;
	}
}
