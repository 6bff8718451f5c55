/*
 * Defines the operation records that a character's operator runs. Some are plain data carriers for
 * damage, recovery, hit effects, state changes and turn finishing; others override Execute to act
 * on the owner directly. Each Execute casts the given Operator to CharacterOperator, takes its
 * Owner, and looks up the needed status component through ComponentCache. If the component is
 * present, the method hands its fields over; if it is missing, the call does nothing. When a
 * knockback parameter is set, it is stored on the damage state component before the damage call
 * runs.
 */
using UnityEngine;

public class SyncTransformOperation : Operation
{
public	Vector3	Position;
public	Quaternion	Rotation;
	
	public	SyncTransformOperation()
	{
	}

	/// <summary>
	/// Captures the transform's world position and rotation when the object is built. Execute later
	/// writes them onto the operator owner's cached transform, so the source transform and the
	/// character moved need not be the same.
	/// </summary>
	public	SyncTransformOperation(Transform t)
	{
		Position = t.position;
		Rotation = t.rotation;
	}
	
	public override void	Execute(Operator opr)
	{
		// The direct cast throws InvalidCastException if the operator is not a CharacterOperator.
		// The other Execute methods here cast the same way, except the reduce operation, which
		// checks with as.
		var	owner = ((CharacterOperator) opr).Owner;
		owner.CacheTrans.position = Position;
		owner.CacheTrans.rotation = Rotation;
	}
}

public class DamageByAttackNumberOperation : Operation
{
public	CharacterBase	Attacker;
public	int		AttackNumber;
public	Vector3 AttackDirection;
public	int		RandomSeed;
public	DAMAGE_FLAGS	DamageFlags;
public	KnockBackParameter	KnockBackParameter;	// null if not knockbacked
}

public class DamageByAttackPowerOperation : Operation
{
public	CharacterBase	Attacker;
public	int		AttackPower;
public	Vector3 AttackDirection;
public	int		RandomSeed;
public	DAMAGE_FLAGS	DamageFlags;
public	KnockBackParameter	KnockBackParameter;	// null if not knockbacked
}

public class PercentDamageOperation : Operation
{
public	float	percent;
public	DAMAGE_FLAGS	damage_flags;
}

public class RecoverOperation : Operation
{
public	int RecieverId;
public	int	RecoverValue;
public	bool	ShowNumber;
}

public class DirectDamageOperation : Operation
{
public	CharacterBase	Attacker;
public	long			Damage;
public	long			ComboDamage;
public	AttackParam		atkParam;
public	int				RandomSeed;
public	DAMAGE_FLAGS	DamageFlags;
public 	AttackAttributes AttackAttributes;
public	Vector3?		Direction;
public	KnockBackParameter	KnockBackParameter;	// null if not knockbacked
	
	public override void	Execute(Operator opr)
	{
		CharacterBase	owner = ((CharacterOperator) opr).Owner;
		// The knockback parameter is put on the damage state component before DirectDamage runs.
		// If that component is absent, the parameter is dropped and the damage still applies.
		if (this.KnockBackParameter != null) {
			ICharacterDamageState charDmgState = (ICharacterDamageState)owner.ComponentCache.GetComponent(typeof(ICharacterDamageState), false);
			if (charDmgState != null) {
				charDmgState.KnockBackParameter = this.KnockBackParameter;
			}
		}
		owner.Status.DirectDamage(Damage, RandomSeed, DamageFlags, ComboDamage, this.AttackAttributes, Attacker, atkParam, Direction);
	}

	public override string	ToString()
	{
		// Appends the damage amount in parentheses to the base text, so a Damage of 120 yields
		// "<base text> (120)".
		return (string.Format("{0} ({1})", base.ToString(), Damage));
	}
}

public class HitEffectOperation : Operation
{
public	CharacterBase	Attacker;
public	string			EffectPath;
}

public class CharacterStateOperation : Operation
{
public	Logic_Character_State.STATE State;
}

public class FinishTurnOperation : Operation
{
}

public class ToBePosionStatusOperation : Operation
{
/// <summary>
/// type is kept as an int and cast to POISON_DAMAGE_TYPE only at execution. Any int survives the
/// cast, even one that matches no enum member.
/// </summary>
public	int type;
public float damage;
public int turn_count;
	
	public override void Execute(Operator opr)
	{
		CharacterBase	owner = ((CharacterOperator) opr).Owner;
		var	status = owner.ComponentCache.GetComponent<PoisonStatus>(false);
		
		// This path always calls MakePoisoned, without the turn-count merge that
		// CharacterOperator's poison handler applies.
		if (status == null)
		{
			return;
		}
		status.MakePoisoned((POISON_DAMAGE_TYPE) type, damage, turn_count);
	}
}

public class ToBePetrifiedStatusOperation : Operation
{
public	int type;
public float damageRate;
public int turn_count;
	
	public override void Execute(Operator opr)
	{
		CharacterBase	owner = ((CharacterOperator) opr).Owner;
		var	status = owner.ComponentCache.GetComponent<PetrifiedStatus>(false);
		
		if (status == null)
		{
			return;
		}
		status.MakePetrified((PETRIFIED_TYPE) type, damageRate, turn_count);
	}
}

public class ToBeStunStatusOperation : Operation
{
public	int type;
public int turn_count;
	
	public override void Execute(Operator opr)
	{
		CharacterBase	owner = ((CharacterOperator) opr).Owner;
		var	status = owner.ComponentCache.GetComponent<StunStatus>(false);
		
		if (status == null)
		{
			return;
		}
		status.MakeStun((STUN_TYPE) type, turn_count);
	}
}

public class ToBeReviveReservationOperation : Operation
{
/// <summary>
/// _type is cast to RESERVATION_TYPE only when MakeReservation is called.
/// </summary>
public	int _type;
public bool permanent;
public float reviveRate;

	public override void Execute(Operator opr){
		CharacterBase	owner = ((CharacterOperator) opr).Owner;
		var	reservation = owner.ComponentCache.GetComponent<ReviveReservation>(false);
		if(reservation==null) return;
		
		reservation.MakeReservation((RESERVATION_TYPE)_type,permanent,reviveRate);
	}
}

public class ToBeReducedStatusOperation : Operation
{
public 	int type;
/// <summary>
/// rid and rop stay at None and NONE unless the sender sets them.
/// </summary>
public 	REDUCED_ID rid=REDUCED_ID.None;
public 	REDUCED_OP_TYPE rop = REDUCED_OP_TYPE.NONE;
public	float reduceRate;
public	int turnCount;

	public override void Execute(Operator opr){
		var charOpr = opr as CharacterOperator;
		// Any operator that is not a CharacterOperator is logged and ignored here instead of
		// throwing.
		if(charOpr==null){ Debug.Log("[ToBeReducedStatusOperation]Cannot cast to CharacterOperator since opr is Gimmic");return;}
		
		var	owner = charOpr.Owner;
		var	status = owner.ComponentCache.GetComponent<ReduceStatus>(false);
		if(status==null) return;
		status.MakeReduce((REDUCED_PARAM_TYPE)type,rid,rop,reduceRate,turnCount);
	}
}

public class ToBeShieldStatusOperation : Operation
{
public int	type;
public	int enabledCount;
public	float damageCutRate;
 
	public override void Execute(Operator opr){
		var	owner = ((CharacterOperator) opr).Owner;
		var	status = owner.ComponentCache.GetComponent<ShieldStatus>(false);
		if(status==null) return;
		
		// UnfoldShield takes the count and the rate first and the type last, which is a different
		// order from the fields.
		status.UnfoldShield(enabledCount,damageCutRate,(SHIELD_TYPE)type);
	}
}

public class ToBeFrozenStatusOperation : Operation
{
	public int	type;
	public float damageRate;
	public int turnCount;
	
	public override void Execute(Operator opr)
	{
		CharacterBase	owner = ((CharacterOperator) opr).Owner;
		var	status = owner.ComponentCache.GetComponent<FrozenStatus>(false);
		
		if (status == null)
		{
			return;
		}
		// MakeFrozen receives FROZEN_TYPE.DEFAULT here whatever the type field holds.
		status.MakeFrozen(FROZEN_TYPE.DEFAULT,damageRate,turnCount);
	}
}

public class ClearFrozenStatusOperation : Operation
{
	public bool clear;
	
	public override void Execute(Operator opr)
	{
		CharacterBase	owner = ((CharacterOperator) opr).Owner;
		var	status = owner.ComponentCache.GetComponent<FrozenStatus>(false);
		
		if (status == null)
		{
			return;
		}
		// clear is passed straight through; ClearFrozen decides what it means.
		status.ClearFrozen(clear);
	}
}

public class ToBeCountDownDeathStatusOperation : Operation
{
	public int	type;
	public int turnCount;
	
	public override void Execute(Operator opr)
	{
		CharacterBase	owner = ((CharacterOperator) opr).Owner;
		var	status = owner.ComponentCache.GetComponent<CountDownDeathStatus>(false);
		
		if (status == null)
		{
			return;
		}
		// The count-down is made with COUNT_DOWN_DEATH_TYPE.DEFAULT; only turnCount comes from the
		// fields.
		status.MakeCountDown(COUNT_DOWN_DEATH_TYPE.DEFAULT,turnCount);
	}
}

public class ToBeSkillBarrierStatusOperation : Operation
{
	public int	type;
	public int turnCount;
	
	public override void Execute(Operator opr)
	{
		CharacterBase	owner = ((CharacterOperator) opr).Owner;
		var	status = owner.ComponentCache.GetComponent<SkillBarrierStatus>(false);
		
		if (status == null)
		{
			return;
		}
		status.MakeBarrier(SKILL_BARRIER_TYPE.DEFAULT,turnCount);
	}
}
