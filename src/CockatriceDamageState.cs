/*
 * Damage reaction state for the cockatrice. On entry it freezes the body, stops any running
 * knockback and starts a new one when a usable parameter was set. It then plays the Damage
 * animation, whose end moves to DIE at zero HP or back to the default state. KnockBackParameter is
 * filled in before entry and cleared on exit.
 */
using UnityEngine;

public class CockatriceDamageState : StateWithSession, ICharacterDamageState
{
	public new Cockatrice Owner
	{
		get { return (Cockatrice)base.Owner; }
	}
	
	KnockBackParameter _knockBackParameter;
	
	public override void OnEnter()
	{
		base.OnEnter();
		Owner.FreezeRigidbody();

		StageObjectUtils.StopKnockBack(Owner);
		// Knockback starts only when the owner allows it and a parameter exists with a duration of
		// at least float.Epsilon. A zero duration skips it.
		if(Owner.CanKnockBack && _knockBackParameter != null && _knockBackParameter.Duration >= float.Epsilon)
		{
			StageObjectUtils.StartKnockBack(Owner, _knockBackParameter);
		}
		
		
		var damageAnim = new CharacterAnimation.AnimationAction();
		damageAnim.timing = 1f;
		// Runs at the end of the Damage animation: DIE if HP is 0 or below, otherwise a default
		// state change.
		damageAnim.action = () => {
			if(Owner.Status.HP <= 0)
			{
				Owner.Operator.ExecuteOperations(new CharacterStateOperation(){
					State = Logic_Character_State.STATE.DIE,
				});
			}
			else
			{
				Owner.Operator.ExecuteOperations(new CharacterStateOperation());
			}
			
		};
		
		Owner.Animation.Play("Damage", damageAnim);

        // HP already at 0 or below on entry switches to DIE at once, without waiting for the
        // animation.
        if(Owner.Status.HP <= 0)
        {
            Owner.Operator.ExecuteOperations(new CharacterStateOperation()
            {
                State = Logic_Character_State.STATE.DIE,
            });

        }
	}
	
	public override void OnExit()
	{				
		// Cleared so a later entry without a new parameter does not reuse this knockback.
		_knockBackParameter = null;
		
		base.OnExit();
	}
	
	#region ICharacterDamageState implementation
	
	public KnockBackParameter KnockBackParameter
	{
		get { return _knockBackParameter; }
		set { _knockBackParameter = value; }
	}
	
	#endregion
}
