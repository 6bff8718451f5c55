/*
 * The mushroom's jump attack builds on the shared jump-attack state, using the JUMP_ATTACK power
 * and a minimum range of 5 for the second jump.
 */
using UnityEngine;

public class MushroomJumpAttackState : State_Character_JumpAttack
{
	public Mushroom Owner { get { return (Mushroom)base.Owner; } }
	
	protected override int AttackNumber { get { return Mushroom.ATTACK_NUMBERS.JUMP_ATTACK; } }
	protected override float SecondJumpMinRange { get { return 5f; } }

	/// <summary>
	/// The Attack bool goes up on each jump and down on each landing. The landing also plays the
	/// hit and drop effects and the hammer sound.
	/// </summary>
	protected override void OnJump( int nth )
	{
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), true);
		Owner.Effect.Jump();
	}
	
	protected override void OnDrop( int nth )
	{
		Owner.CacheAnimator.SetBool(AnimatorHashes.GetHash("Attack"), false);
		Owner.Effect.Drop();
		
		Sounds.I.PlayBattleSE(Sounds.I.BattleSE.Player_AttackHummer);
    }
}
