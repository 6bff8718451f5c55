/*
 * Carries out the petrify breath against a stored array of targets. Entry clears the petrify-wait
 * flag, plays the breath sound and starts the Petrify_Execute animation. That animation's timed
 * actions swap the jaw-bound wait effect for the execute effect, hide the area marker and strike
 * each target, then return to the default state and finish the turn. Each strike sends damage with
 * counters disabled, a hit effect and a petrify status in one operator call; the status takes its
 * damage rate and turn count from the owner.
 */
using UnityEngine;
using System.Linq;

public class CockatricePetrifyExecuteState : StateWithSession
{
    const float DEAL_DAMAGE_DELAY = 0.5f;
    const float EFFECT_DELAY = 0.1f;
    const float KNOCK_BACK_SPEED = 3.0f;
    const float KNOCK_BACK_DURATION = 2.0f;
    const AttackAttributes ATTACK_ATTRIBUTE = AttackAttributes.None;
    
    CharacterBase[] _attackTargetArray = null;
    
    public Cockatrice Owner { get { return (Cockatrice)base.Owner; } }
    public CharacterBase[] AttackTargetArray { get { return _attackTargetArray; } set { _attackTargetArray = value; } }
    
    
    public override void OnEnter()
    {
        base.OnEnter();
        
        // Clearing the flag here is what lets the tail attack afterwards return to the default
        // state instead of the petrify wait state.
        Owner.IsPetrifyWait = false;
        
        CharacterAnimation.AnimationAction effectAction = new CharacterAnimation.AnimationAction()
        {
            timing = EFFECT_DELAY,
            action = () =>
          {
            Owner.Effect.EndPetrifyWait();
            var effect = Owner.Effect.ActivateEffect(Owner.Effect.Parameter.Cockatrice_PetrifyExecute, Vector3.zero);
            var chaser = effect.GetComponent<Chaser>();
            // The effect follows the jaw with a -45 degree yaw only when both the Chaser component
            // and the jaw exist; otherwise it is left as activated.
            if (chaser && Owner.Jaw)
            {
                chaser.Target = Owner.Jaw;
                chaser.Rotation = new Vector3(0.0f, -45.0f, 0.0f);
            }
          }
        };
    
        CharacterAnimation.AnimationAction dealDamageAction = new CharacterAnimation.AnimationAction()
        {
            timing = DEAL_DAMAGE_DELAY,
            action = () => {
                Owner.HidePetrifyArea();
                
                // The array is read when this action fires, not at entry, so it must still be
                // assigned then. The execute operation sets it before the state change.
                foreach (var target in _attackTargetArray)
                {
                    _DealDamage(target);
                }
            }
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
        
        Owner.Sound.PlayBreath();
        Owner.Animation.Play("Petrify_Execute", effectAction, dealDamageAction, stateChangeAction, finishTurnAction);
    }
    
    public override void OnExit()
    {
    }
    
    void _DealDamage(CharacterBase target)
    {
        AttackInfo basicAttack = new AttackInfo()
        {
            Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Cockatrice.ATTACK_NUMBERS.PETRIFY),
        };
        
        AttackInfo elementAttack = new AttackInfo()
        {
            Attack = Owner.GetElementAttackPower(Cockatrice.ATTACK_NUMBERS.PETRIFY),
            Attributes = Owner.attributes[0]
        };
        
        DirectDamageOperation operation = Owner.CreateDamageOperation(
            target,
            basicAttack,
            flags: DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE | DAMAGE_FLAGS.DISABLE_COUNTER,
            knockBackSpeed: KNOCK_BACK_SPEED,
            knockBackDuration: KNOCK_BACK_DURATION,
            sub_attack_info: new AttackInfo[] {elementAttack});
        
        HitEffectOperation hitEffectOperation = Owner.Effect.CreateHitEffectParameter();
        
        ToBePetrifiedStatusOperation toBePetrifiedStatusOperation = new ToBePetrifiedStatusOperation()
        {
            damageRate = Owner.GetPetrifyDamageScale(),
            turn_count = Owner.GetPetrifyTurn()
        };
        
        target.Operator.ExecuteOperations(
            operation,
            hitEffectOperation,
            toBePetrifiedStatusOperation);
        
        Owner.PlayAttrEffect(new[] { basicAttack, elementAttack }, target);
    }
}
