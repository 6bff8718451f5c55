/*
 * Bull rush attack. It supplies the base class's hooks for sound, run animation and collision
 * effect, and a speed of 50 for MINI bulls and 40 for others. DealDamage sends a thrust charge hit
 * plus an element hit with a hit effect. ARMOR_BULL also receives a timed BRAVE reduction.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class State_Bull_SkillAttack : RushAttackStateBase {

	public new Bull Owner
	{
		get { return (Bull)base.Owner; }
	}

	protected override void AttackSE ()
	{
		Owner.Sound.AttackSE();
	}
	
	protected override void BeginRun ()
	{
		Owner.Animation.BeginRun();
	}
	protected override void EndRun ()
	{
		Owner.Animation.EndRun();
	}
	protected override void CollideEffect ()
	{
		Owner.Effect.Collide();
	}

	protected override float MOVE_SPEED { 
		get {
			if(Owner.MonsterType == Monster.MONSTER_TYPE.MINI)
			{
				return 50;
			}
			else
			{
				return 40;
			}
		}
	}

	protected override void DealDamage (StageObjectBase chara)
	{
		var attackInfos = new List<AttackInfo>();
		attackInfos.Add(new AttackInfo(){
			Attack = Owner.GetElementAttackPower(Bull.ATTACK_NUMBERS.CHARGE),
			Attributes = Owner.attributes[0],
		});


		// The main hit is Thrust with the CHARGE power. The element part comes from the list
		// above.
		var skillInfo = new AttackInfo() {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Bull.ATTACK_NUMBERS.CHARGE),
			Attributes = AttackAttributes.Thrust,
		};

		// Knockback speed 3.0 with duration 0.0, in the same argument order as the kick state's
		// speed and duration.
		var op = Owner.CreateDamageOperation(chara, skillInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3.0f, 0.0f, attackInfos.ToArray());
		var op2 = Owner.Effect.CreateHitEffectParameter();
		// The attribute effect is played before the damage operations run on the target.
		Owner.PlayAttrEffect(attackInfos, (CharacterBase)chara);
		chara.Operator.ExecuteOperations(op,op2);
		
		
		// バトルキャラのステダウン付き攻撃想定
		if(isDealableDelayOperation())
		{
			// Rate and turn count come from the DELAY_RATE and DELAY_TURN slots. Missing slots
			// give 0.
			var stateDowneOp = new ToBeReducedStatusOperation()
			{
				type = (int)REDUCED_PARAM_TYPE.BRAVE,
				reduceRate = Owner.Parameter.AttackPowers.ElementAtOrDefault(Bull.ATTACK_NUMBERS.DELAY_RATE),
				turnCount = Owner.Parameter.AttackPowers.ElementAtOrDefault(Bull.ATTACK_NUMBERS.DELAY_TURN),
			};	

			Debug.LogError ("[BullSkillAttack]" + (REDUCED_PARAM_TYPE)stateDowneOp.type + "  rate=" + stateDowneOp.reduceRate + "  turn=" + stateDowneOp.turnCount);
			
			chara.Operator.ExecuteOperations(stateDowneOp);
		}
	}
	
	/// <summary>
	/// Only ARMOR_BULL adds the stat reduction.
	/// </summary>
	protected bool isDealableDelayOperation(){

		switch(Owner.CharacterType){
		case CHARA_TYPE.ARMOR_BULL:
			return true;
		}
		return false;
	}
}
