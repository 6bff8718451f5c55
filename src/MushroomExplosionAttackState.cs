/*
 * Points the camera at the chosen small mushrooms, then lets the scatterer explode them one by one
 * while OnExplosionHit applies the damage. After one more second it returns to the default state
 * and ends the turn. A missing or empty list ends the turn at once.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class MushroomExplosionAttackState : State<CharacterBase>
{
	public SmallMushroom[] SmallMushrooms;
	public Mushroom Owner { get { return (Mushroom)base.Owner; } }

	public Mushroom_SmallMushroomScatter SmallMushroomScatter { get; private set; }

	public override void OnEnter()
	{
		base.OnEnter();
		
		if( SmallMushrooms == null || SmallMushrooms.Length <= 0 ){ // 念のため
			Owner.Operator.ExecuteOperations( new CharacterStateOperation(), new FinishTurnOperation() );
			return;
		}

		StartCoroutine( Phase2() );
	}

	public override void OnExit()
	{
		SmallMushrooms = null;
		
		base.OnExit();
	}
	
	void Awake()
	{
		// Phase2 relies on this scatter component from the same object.
		SmallMushroomScatter = GetComponent<Mushroom_SmallMushroomScatter>();
	}

	IEnumerator Phase2()
	{
		Owner.CameraController.SetTargets( SmallMushrooms );
		yield return SmallMushroomScatter.ExplodeSmallMushrooms( SmallMushrooms, OnExplosionHit );

		yield return new WaitForSeconds( 1f );
		
		Owner.Operator.ExecuteOperations( new CharacterStateOperation(), new FinishTurnOperation() );
	}

	void OnExplosionHit( CharacterBase target )
	{
		var attackInfo = new AttackInfo {
			Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault( Mushroom.ATTACK_NUMBERS.SMALL_MUSHROOM_ATTACK ),
			Attributes = AttackAttributes.Blow
		};

		// Deals Blow damage from the SMALL_MUSHROOM_ATTACK power, with no element part and zero
		// for both numeric arguments.
		var damageOpr = Owner.CreateDamageOperation( target, attackInfo, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 0f, 0f, null );
        
        target.Operator.ExecuteOperations( damageOpr );
	}
}
