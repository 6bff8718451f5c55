/*
 * Runs the cockatrice's single-target peck. On entry the cockatrice turns toward the stored
 * target, and once that turn is over the state plays the Peck animation. The animation's timed
 * actions deal damage, return to the default state and finish the turn. Damage is built from the
 * peck entry of the attack-power list plus an elemental sub-attack, and it is sent with a hit
 * effect to the target's operator. The peck operation sets the target before entry and exit clears
 * it, so every entry needs a fresh assignment.
 */
using UnityEngine;
using System.Linq;

public class CockatricePeckState : State<CharacterBase>
{
    const float LOOK_AT_TARGET_TIME_IN_SEC = 0.1f;
    const float DEAL_DAMAGE_DELAY = 0.2f;
    const float KNOCK_BACK_SPEED = 3.0f;
    const float KNOCK_BACK_DURATION = 2.0f;
    const AttackAttributes ATTACK_ATTRIBUTE = AttackAttributes.None;
    
    CharacterBase _attackTarget = null;
    
    public Cockatrice Owner { get { return (Cockatrice)base.Owner; } }
    public CharacterBase AttackTarget { get { return _attackTarget; } set { _attackTarget = value; } }
    
    
    public override void OnEnter()
    {
        // With no target, the state still returns to the default state and ends the turn rather
        // than staying in this state.
        if (null == _attackTarget)
        {
            Debug.Log("CockatricePeckState has no attack target!", this);
            Owner.Operator.ExecuteOperations(new CharacterStateOperation());
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
            return;
        }
        
        var dealDamageAction = new CharacterAnimation.AnimationAction()
        {
            timing = DEAL_DAMAGE_DELAY,
            action = () => _DealDamage(_attackTarget)
        };
        
        var stateChangeAction = new CharacterAnimation.AnimationAction()
        {
            timing = 1.0f,
            action = () => Owner.Operator.ExecuteOperations(new CharacterStateOperation())
        };
        
        var finishTurnAction = new CharacterAnimation.AnimationAction()
        {
            timing = 1.0f,
            action = () => Owner.Operator.ExecuteOperations(new FinishTurnOperation())
        };
        
        AIUtil.LookAtTarget(Owner, _attackTarget, LOOK_AT_TARGET_TIME_IN_SEC);
        // The animation waits for the look-at turn. The hit sound is scheduled 0.2 + 0.1 = 0.3 s
        // after the animation starts, which is 0.4 s after entry.
        UnityUtils.InvokeAfterSeconds(this, LOOK_AT_TARGET_TIME_IN_SEC, () => {
            Owner.Sound.PlayAttack();
            
            Owner.Animation.Play("Peck", dealDamageAction, stateChangeAction, finishTurnAction);
        
            UnityUtils.InvokeAfterSeconds(this, DEAL_DAMAGE_DELAY + 0.1f, () => {
                Owner.Sound.PlayPeckHit();
            });
        });
    }
    
    public override void OnExit()
    {
        _attackTarget = null;
    }
    
    void _DealDamage(CharacterBase target)
    {
        // ElementAtOrDefault gives the element type's default instead of throwing when the power
        // list is shorter than the peck index. The elemental part uses the owner's first
        // attribute.
        AttackInfo basicAttack = new AttackInfo()
        {
            Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Cockatrice.ATTACK_NUMBERS.PECK),
        };
        
        AttackInfo elementAttack = new AttackInfo()
        {
            Attack = Owner.GetElementAttackPower(Cockatrice.ATTACK_NUMBERS.PECK),
            Attributes = Owner.attributes[0]
        };
        
        DirectDamageOperation operation = Owner.CreateDamageOperation(
            target,
            basicAttack,
            flags: DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE,
            knockBackSpeed: KNOCK_BACK_SPEED,
            knockBackDuration: KNOCK_BACK_DURATION,
            sub_attack_info: new AttackInfo[] {elementAttack});
        
        HitEffectOperation hitEffectOperation = Owner.Effect.CreateHitEffectParameter();
        
        target.Operator.ExecuteOperations(
            operation,
            hitEffectOperation);
        
        Owner.PlayAttrEffect(new[] { basicAttack, elementAttack }, target);
    }
}
