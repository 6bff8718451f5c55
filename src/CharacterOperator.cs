/*
 * Applies operations to a character. Awake binds Owner to the CharacterBase on the same
 * GameObject. ExecuteOperation tests the operation's runtime type in a fixed order and routes it
 * to a private handler, which calls the owner's status, state or effect APIs or the battle
 * manager. Handlers that apply a status first fetch the matching component through ComponentCache
 * and return if it is missing. The poison, revive and shield handlers merge with an already active
 * status instead of simply applying the new one.
 */
using UnityEngine;

public class CharacterOperator : Operator {

/// <summary>
/// Filled in Awake and needs a CharacterBase on the same GameObject. Every handler except Recover
/// and FinishTurn dereferences it without a null check.
/// </summary>
public	CharacterBase	Owner;

	void	Awake()
	{
		Owner = GetComponent<CharacterBase>();
	}
	
	/// <summary>
	/// Returns true once a matched handler has run, and false for any operation type not tested
	/// below. Because is also matches subclasses, a subclass of a tested type is sent to that
	/// type's handler, and only the first matching branch runs.
	/// </summary>
	protected override bool	ExecuteOperation(Operation operation)
	{
		if (operation is DamageByAttackNumberOperation) {
			DamageByAttackNumber((DamageByAttackNumberOperation) operation);
			return (true);
		} else if (operation is DamageByAttackPowerOperation) {
			DamageByAttackPower((DamageByAttackPowerOperation) operation);
			return (true);
		}
		
		if (operation is HitEffectOperation) {
			HitEffect((HitEffectOperation) operation);
			return (true);
		} else if (operation is CharacterStateOperation) {
			CharacterState((CharacterStateOperation) operation);
			return (true);
		} else if (operation is FinishTurnOperation) {
			FinishTurn((FinishTurnOperation) operation);
			return (true);
		}
		
		if (operation is RecoverOperation) {
			Recover((RecoverOperation) operation);
			return (true);
		}
		
		if (operation is PercentDamageOperation) {
			PercentDamage((PercentDamageOperation) operation);
			return (true);
		}
		
		if (operation is ToBePosionStatusOperation) {
			ToBePoisonStatus((ToBePosionStatusOperation)operation);
			return (true);
		}
		
		if(operation is ToBeReviveReservationOperation){
			ToBeReviveReservation((ToBeReviveReservationOperation)operation);
			return true;
		}
		
		if(operation is ToBeReducedStatusOperation){
			ToBeReducedStatus((ToBeReducedStatusOperation)operation);
			Debug.Log("[CharacterOperator]ToBeReducedStatus is executed");
			return true;
		}
		
		if(operation is ToBeShieldStatusOperation){
			ToBeShieldStatus((ToBeShieldStatusOperation)operation);
			Debug.Log("[CharacterOperator]ToBeShieldStatus is executed");
			return true;
		}
		
		if(operation is ClearFrozenStatusOperation){
			ClearFrozenStatus((ClearFrozenStatusOperation)operation);
			Debug.Log("[CharacterOperator]ClearFrozenStatus is executed");
			return true;
		}
		
		return (false);
	}
	
	void	DamageByAttackNumber(DamageByAttackNumberOperation operation)
	{
		// The knockback parameter must be stored before Damage is called. If the owner has no
		// damage state component, the parameter is dropped but the damage still applies.
		if (operation.KnockBackParameter != null) {
			ICharacterDamageState charDmgState = (ICharacterDamageState)Owner.ComponentCache.GetComponent(typeof(ICharacterDamageState), false);
			if (charDmgState != null) {
				charDmgState.KnockBackParameter = operation.KnockBackParameter;
			}
		}
		Owner.Status.Damage(operation.Attacker, operation.AttackNumber, operation.AttackDirection, operation.RandomSeed, operation.DamageFlags);
	}
	
	void	DamageByAttackPower(DamageByAttackPowerOperation operation)
	{
		if (operation.KnockBackParameter != null) {
			ICharacterDamageState charDmgState = (ICharacterDamageState)Owner.ComponentCache.GetComponent(typeof(ICharacterDamageState), false);
			if (charDmgState != null) {
				charDmgState.KnockBackParameter = operation.KnockBackParameter;
			}
		}
		// Unlike the attack-number path above, this passes a raw attack power to DamageWithAttack.
		Owner.Status.DamageWithAttack(operation.Attacker, operation.AttackPower, operation.AttackDirection, operation.RandomSeed, operation.DamageFlags);
	}

	void	Recover(RecoverOperation operation)
	{
		// The receiver is looked up by id through StageObjectManager, so the healed character need
		// not be this operator's Owner.
		CharacterBase chara = StageObjectManager.I.GetCharacter(operation.RecieverId);
		chara.Status.Recover(operation.RecoverValue, operation.ShowNumber);
	}
	
	void	PercentDamage(PercentDamageOperation operation)
	{
		Owner.Status.PercentDamage(operation.percent,operation.damage_flags);
	}
	
	void	CharacterState(CharacterStateOperation operation)
	{
		Owner.State.Change(operation.State, true);
	}
	
	void	FinishTurn(FinishTurnOperation operation)
	{
		// The state check keeps a second finish request in the same turn from switching into
		// TURN_END again.
		if (BattleManager.I.State.CurrentStateNo != BATTLE_STATE.TURN_END) {
			BattleManager.I.ChangeState(BATTLE_STATE.TURN_END);
		}
	}

	void	HitEffect(HitEffectOperation operation)
	{
		// The effect is spawned through the attacker's effect component but placed at this owner's
		// position.
		operation.Attacker.Effect.ActivateEffectOneShot(operation.EffectPath, Owner.CacheTrans.position);
	}
	

	void	ToBePoisonStatus(ToBePosionStatusOperation operation)
	{
		var	status = Owner.ComponentCache.GetComponent<PoisonStatus>(false);
		if (status == null)
		{
			return;
		}

		// A nonzero turn count means poison is already active. The turns add up, and the damage
		// rises only when the new value is higher and the damage types match. For example, 3 turns
		// at 10 plus an operation of 2 turns at 15 of the same type gives 5 turns at 15, while a
		// different type keeps the damage at 10.
		if (status.PoisonTurnCount != 0)
		{
			status.PoisonTurnCount += operation.turn_count;
			if (status.Damage < operation.damage && (int)status.DamageType == operation.type)
			{
				status.Damage = operation.damage;
			}
		}
		else
		{
			status.MakePoisoned((POISON_DAMAGE_TYPE) operation.type, operation.damage, operation.turn_count);
		}
	}
	
	void	ToBeStunStatus(ToBeStunStatusOperation operation)
	{
		var	status = Owner.ComponentCache.GetComponent<StunStatus>(false);
		if (status == null)
		{
			return;
		}

		if (status.StunTurnCount != 0)
		{
			status.StunTurnCount += operation.turn_count;
		}
		else
		{
			status.MakeStun((STUN_TYPE) operation.type, operation.turn_count);
		}
	}
	
	void ToBeReviveReservation(ToBeReviveReservationOperation operation) {
		var reservation = Owner.ComponentCache.GetComponent<ReviveReservation>(false);
		if(reservation==null) return;
		
		// Merging happens only while a reservation is active and the owner's m_Resurrection flag
		// is set. The larger revive rate wins and permanent can only switch on, never off; for
		// example, a rate of 0.3 meeting an incoming 0.5 becomes 0.5. In any other case
		// MakeReservation is called with the incoming values.
		if(reservation.EnabledCount>0 && Owner.Status.m_Resurrection){
			reservation.ReviveRate = Mathf.Max(reservation.ReviveRate,operation.reviveRate);
			if(!reservation.Permanent) reservation.Permanent = operation.permanent;
		}else{
			reservation.MakeReservation((RESERVATION_TYPE)operation._type,operation.permanent,operation.reviveRate);
		}
	}

	
	void ToBeReducedStatus(ToBeReducedStatusOperation operation){
		var status = Owner.ComponentCache.GetComponent<ReduceStatus>(false);
		if(status==null) {Debug.Log("[ToBeReducedStatus:y] ReduceStatus is null err");return;}
		Debug.Log("[ToBeReducedStatus:y]make reduce...");
		status.MakeReduce((REDUCED_PARAM_TYPE)operation.type,operation.rid,operation.rop,operation.reduceRate,operation.turnCount);
	}
	
	void ToBeShieldStatus(ToBeShieldStatusOperation operation){
		var status = Owner.ComponentCache.GetComponent<ShieldStatus>(false);
		if(status==null) return;
		
		// With a shield already up, the count is raised to the incoming count when that is larger,
		// and the rate is raised only for a matching shield type. UnfoldShield is then called with
		// the incoming values in both branches.
		if(status.EnabledCount!=0){
			if(status.EnabledCount < operation.enabledCount)
				status.EnabledCount = operation.enabledCount;
			if(status.DamageCutRate < operation.damageCutRate && (int)status.ShieldType == operation.type)
				status.DamageCutRate = operation.damageCutRate;
		}
		
		status.UnfoldShield(operation.enabledCount, operation.damageCutRate, (SHIELD_TYPE)operation.type);
	}
 	
 	void ToBeFrozenStatus(ToBeFrozenStatusOperation operation){
		var status = Owner.ComponentCache.GetComponent<FrozenStatus>(false);
		if(status==null) {Debug.Log("[ToBeFrozenStatus:y] FrozenStatus is null err");return;}
		Debug.Log("[ToBeFrozenStatus:y]make frozen...");
		status.MakeFrozen((FROZEN_TYPE)operation.type,operation.damageRate,operation.turnCount);
	}
	
	void ClearFrozenStatus(ClearFrozenStatusOperation operation){
		var status = Owner.ComponentCache.GetComponent<FrozenStatus>(false);
		if(status==null) {Debug.Log("[ToBeFrozenStatus:y] FrozenStatus is null err");return;}
		Debug.Log("[CancelFrozenStatus:y]cancel frozen...");
		status.ClearFrozen(operation.clear);
	}
 	
 	void ToBeCountDownDeathStatus(ToBeCountDownDeathStatusOperation operation){
		var status = Owner.ComponentCache.GetComponent<CountDownDeathStatus>(false);
		if(status==null) {Debug.Log("[ToBeCountDownDeathStatus:y] CountDownDeathStatus is null err");return;}
		Debug.Log("[ToBeCountDownDeathStatus:y]make countdown...");
		status.MakeCountDown((COUNT_DOWN_DEATH_TYPE)operation.type,operation.turnCount);
	} 	
 	
 	void ToBeSkillBarrierStatus(ToBeSkillBarrierStatusOperation operation){
		var status = Owner.ComponentCache.GetComponent<SkillBarrierStatus>(false);
		if(status==null) {Debug.Log("[ToBeSkillBarrierStatus:y] SkillBarrierStatus is null err");return;}
		Debug.Log("[ToBeSkillBarrierStatus:y]skill barrier countdown...");
		status.MakeBarrier((SKILL_BARRIER_TYPE)operation.type,operation.turnCount);
	}
}
