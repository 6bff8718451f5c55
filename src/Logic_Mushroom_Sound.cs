/*
 * Supplies the mushroom's idle, damage and death sound names from its SE parameter set, plus a
 * sound for the small-mushroom attack.
 */
using UnityEngine;

public class Logic_Mushroom_Sound : Logic_Monster_Sound
{
  
	Mushroom owner_mushroom;
	
	public override void Init (CharacterParameter parameter){
		base.Init(parameter);
		// The owner is cast once here, so the SE getters below need Init to have run first and the
		// owner to be a Mushroom.
		owner_mushroom = (Mushroom)Owner;
	}
	
	protected override string IdleSE {
		get {
			return owner_mushroom.SEParam.Mushroom_Idle;
		}
	}
	
	protected override string DamageSE {
		get {
			return owner_mushroom.SEParam.Mushroom_Damage;
		}
	}
	
	protected override string DieSE {
		get {
			return owner_mushroom.SEParam.Mushroom_Die;
		}
	}

	public void SmallMushroomAttackSound(){
		PlaySE(owner_mushroom.SEParam.Mushroom_SmallMushroomAttack);
	}
	
}
