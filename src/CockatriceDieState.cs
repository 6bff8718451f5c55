/*
 * Death state: it stops and freezes the body and plays the Dead animation. The death effect is
 * spawned at 0.75 of the animation and the object is deactivated at its end. Exit also deactivates
 * the object, so leaving this state by any path hides the cockatrice.
 */
using UnityEngine;

public class CockatriceDieState : StateWithSession
{
	public new Cockatrice Owner
	{
		get { return (Cockatrice)base.Owner; }
	}
	
	const float EFFECT_DELAY = 0.75f;
	protected float timer = 0f;
	
	public override void OnEnter()
	{				
		// Reset on every entry.
		timer = 0f;
		
		base.OnEnter();
		
		Owner.StopRigidbody();
		Owner.FreezeRigidbody();

		
		var effectAnim = new CharacterAnimation.AnimationAction();
		effectAnim.timing = EFFECT_DELAY;
		effectAnim.action = () => 
		{
			Owner.Effect.ActivateEffect(Owner.Effect.Parameter.Cockatrice_Die, Owner.CacheTrans.position, true);
		};
		
		var removeAnim = new CharacterAnimation.AnimationAction();
		removeAnim.timing = 1f;
		removeAnim.action = () => {
			gameObject.SetActive(false);
		};
		
		Owner.Animation.Play("Dead", effectAnim, removeAnim);
		

	}
	
	public override void OnExit()
	{
		// Deactivates even if the Dead animation was cut short.
		gameObject.SetActive(false);
		base.OnExit();
	}
}
