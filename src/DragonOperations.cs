/*
 * Defines the dragon's Operation types. When a CharacterOperator executes one, it copies its
 * public fields into the dragon's cached state component and then switches the state machine, and
 * the state reads those fields on entry. Meteor and Flutter chain states by setting NextState on
 * the flying-up and flying-down states before switching. DragonNextTurnOperation instead counts
 * down the turns of the dragon's own tornadoes, and DragonOperator drops direct damage while the
 * dragon is flying.
 */
using System.Linq;
using UnityEngine;


// 注意!!!
// これらのOperationは参照されるプロパティをPublicにしておくこと! もしくはAddAttibuteで[XmlElement]を付けて追加すること(ToStringで出るから)


/// <summary>
/// ドラゴン
/// </summary>
public class DragonTailAttackOperation : Operation
{
	/// <summary>
	/// 攻撃対象
	/// </summary>
	public CharacterBase[] Targets;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;

		// The fields must be assigned before State.Change, because the new state reads them when
		// it is entered.
		var state = owner.ComponentCache.GetComponent<DragonTailAttackState>();
		state.Targets = Targets;
		owner.State.Change(Logic_Character_State.STATE.DRAGON_TAIL_ATTACK);
	}
}

/// <summary>
/// ドラゴン
/// </summary>
public class DragonFireBallOperation : Operation
{
	public int RandomSeed;
	public int Elements;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;

		var state = owner.ComponentCache.GetComponent<DragonFlyingFireBallState>();
		state.RandomSeed = RandomSeed;
		state.Elements = Elements;
		owner.State.Change(Logic_Character_State.STATE.DRAGON_FLYING_FIRE_BALL);
	}
}


/// <summary>
/// ドラゴン
/// </summary>
public class DragonMeteorOperation : Operation
{
	public int RandomSeed;

	public Vector3[] MeteorPositions;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;

		// The meteor state is reached through DRAGON_FLYING_UP, so NextState routes the flight
		// onward, and the meteor state's seed and positions are filled in now for when it is
		// entered later.
		var state = owner.ComponentCache.GetComponent<DragonFlyingUpState>();
		state.NextState = Logic_Character_State.STATE.DRAGON_METEOR;

		var dest = owner.ComponentCache.GetComponent<DragonMeteorState>();
		dest.RandomSeed = RandomSeed;
		dest.MeteorPositions = MeteorPositions;
		owner.State.Change(Logic_Character_State.STATE.DRAGON_FLYING_UP);
	}
}


/// <summary>
/// ドラゴン
/// </summary>
public class DragonFlyingDownOperation : Operation
{
	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;

		var state = owner.ComponentCache.GetComponent<DragonFlyingDownState>();
		// Landing ends the turn and leaves the dragon in WAIT.
		state.NextState = Logic_Character_State.STATE.WAIT;
		state.FinishTurn = true;

		owner.State.Change(Logic_Character_State.STATE.DRAGON_FLYING_DOWN);
	}
}

/// <summary>
/// ドラゴン
/// </summary>
public class DragonFlutterOperation : Operation
{
	/// <summary>
	/// 移動量
	/// </summary>
	public Vector3 MoveDir = Vector3.zero;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;

		// Flutter is a short hop: up with MoveDir as the starting velocity, then down, then WAIT
		// with the turn finished.
		var flyingUpOnwer = owner.ComponentCache.GetComponent<DragonFlyingUpState>();
		flyingUpOnwer.NextState = Logic_Character_State.STATE.DRAGON_FLYING_DOWN;
		flyingUpOnwer.MoveVelocity = MoveDir;	// ここで初速度を設定
		var flyingDownOwner = owner.ComponentCache.GetComponent<DragonFlyingDownState>();
		flyingDownOwner.NextState = Logic_Character_State.STATE.WAIT;
		flyingDownOwner.FinishTurn = true;

		owner.State.Change(Logic_Character_State.STATE.DRAGON_FLYING_UP);
	}
}


/// <summary>
/// ドラゴン
/// </summary>
public class DragonRoarOperation : Operation
{
	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;

		owner.State.Change(Logic_Character_State.STATE.DRAGON_ROAR);
	}
}


/// <summary>
/// ドラゴン
/// </summary>
public class DragonBombOperation : Operation
{
	public int RandomSeed;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;

		var state = owner.ComponentCache.GetComponent<DragonBombState>();
		// The seed picks the bomb target in DragonBombState.OnEnter.
		state.RandomSeed = RandomSeed;

		owner.State.Change(Logic_Character_State.STATE.DRAGON_BOMB);
	}
}

/// <summary>
/// ドラゴン
/// </summary>
public class DragonSummonOperation : Operation
{
	/// <summary>
	/// 召喚するキャラクターのタイプ
	/// </summary>
	public CHARA_TYPE SummonType;
	
	/// <summary>
	/// 乱数シード
	/// </summary>
	public int RandomSeed;

	/// <summary>
	/// 召喚させた時の出現位置リスト
	/// </summary>
	public Vector3[] SummonPositions;

	public override void Execute(Operator opr)
	{
		var owner = ((CharacterOperator)opr).Owner;

		var state = owner.ComponentCache.GetComponent<DragonSummonState>();
		state.RandomSeed = RandomSeed;
		state.SummonPositions = SummonPositions;
		state.SummonType = SummonType;
			
		owner.State.Change(Logic_Character_State.STATE.DRAGON_SUMMON);
	}
}

/// <summary>
/// ドラゴン
/// </summary>
public class DragonNextTurnOperation : Operation
{
	public override void Execute(Operator opr)
	{
		var dragon = (Dragon)((CharacterOperator)opr).Owner;
		// Keeps only alive SliderTornado gimmicks whose Owner is this dragon; the null check
		// leaves out tornadoes with no owner.
		var targetGimmikcs = StageObjectUtils.Alive(StageObjectManager.I.Gimmicks.Where(g => g is SliderTornado && g.Owner != null && g.Owner == dragon)).Cast<SliderTornado>();
		foreach(var targetGimmick in targetGimmikcs)
		{
			// Each run of this operation takes one turn from every matching tornado.
			targetGimmick.AddTurn(-1);
		}
	}
}


/// <summary>
/// Operator for the dragon that filters incoming operations before the base handling.
/// </summary>
public class DragonOperator : CharacterOperator
{
	/// <summary>
	/// オーナー
	/// </summary>
	public Dragon Owner { get { return (Dragon)base.Owner; } }

	/// <summary>
	/// A DirectDamageOperation that arrives while IsFlying returns true without reaching the base.
	/// Any other operation, and every operation while on the ground, goes to the base.
	/// </summary>
	protected override bool ExecuteOperation(Operation operation)
	{
		// 飛んでいるときはダメージなし
		if (operation is DirectDamageOperation && Owner.IsFlying) { return true; }
		return base.ExecuteOperation(operation);
	}
}
