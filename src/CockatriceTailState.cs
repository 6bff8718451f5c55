/*
 * Runs the cockatrice's tail sweep over several targets. Entry freezes the rigidbody and pans the
 * battle camera 50 units along the facing direction. When that pan finishes, it sets the camera on
 * the targets and the owner, starts a dolly, plays the Tail animation and times the swing sound.
 * The animation's actions strike each target with damage, a hit effect and absolute poison, then
 * pick the next state from the shared petrify-wait flag and finish the turn. Exit undoes both the
 * freeze and the dolly.
 */
using UnityEngine;
using System.Linq;

public class CockatriceTailState : State<CharacterBase>
{
    const float LOOK_AT_TARGET_TIME_IN_SEC = 0.1f;
    const float DEAL_DAMAGE_DELAY = 0.5f;
    const float KNOCK_BACK_SPEED = 3.0f;
    const float KNOCK_BACK_DURATION = 2.0f;
    const AttackAttributes ATTACK_ATTRIBUTE = AttackAttributes.None;
    
    CharacterBase[] _attackTargetArray = null;
    
    public Cockatrice Owner { get { return (Cockatrice)base.Owner; } }
    public CharacterBase[] AttackTargetArray { get { return _attackTargetArray; } set { _attackTargetArray = value; } }
    
    
    public override void OnEnter()
    {
        Owner.FreezeRigidbody();
    
        var dealDamageAction = new CharacterAnimation.AnimationAction()
        {
            timing = DEAL_DAMAGE_DELAY,
            action = () =>
            {
                // The tail operation must assign the array before entry. Each element gets its own
                // damage call.
                foreach (var target in _attackTargetArray)
                {
                    _DealDamage(target);
                }
            }
        };
    
        var stateChangeAction = new CharacterAnimation.AnimationAction()
        {
            timing = 1.0f,
            action = () => {
                // If the tail was used between petrify prepare and execute, the flag is still set,
                // so the cockatrice goes back to the petrify wait state and the pending breath is
                // kept.
                if (Owner.IsPetrifyWait)
                {
                    Owner.Operator.ExecuteOperations(new CharacterStateOperation()
                    {
                        State = Logic_Character_State.STATE.COCKATRICE_PETRIFY_WAIT,
                    });
                }
                else
                {
                    Owner.Operator.ExecuteOperations(new CharacterStateOperation());
                }
            }
        };
        
        var finishTurnAction = new CharacterAnimation.AnimationAction()
        {
            timing = 1.0f,
            action = () => Owner.Operator.ExecuteOperations(new FinishTurnOperation())
        };
        
        var sequence = Owner.CameraController.BattleCam.Pan(Owner.CacheTrans.forward*50.0f, 0.64f);
        UnityUtils.InvokeAfterCoroutine(this, sequence, () =>
        {
            // SetTargets runs before AddTarget so that the owner joins the struck characters in
            // the camera's targets.
            Owner.CameraController.SetTargets(_attackTargetArray);
            Owner.CameraController.AddTarget(Owner);
            Owner.CameraController.StartDolly();
            Owner.Animation.Play("Tail", dealDamageAction, stateChangeAction, finishTurnAction);

            // The swing sound plays 0.35 + 5/60 ≈ 0.433 s after the animation begins.
            UnityUtils.InvokeAfterSeconds(this, 0.35f + 5.0f / 60.0f, () => {
                Owner.Sound.PlayTail();
            });
        });
    }
    
    public override void OnExit()
    {
        Owner.UnfreezeRigidbody();
        Owner.CameraController.StopDolly();
    }
    
    void _DealDamage(CharacterBase target)
    {
        AttackInfo basicAttack = new AttackInfo()
        {
            Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Cockatrice.ATTACK_NUMBERS.TAIL),
        };
        
        AttackInfo elementAttack = new AttackInfo()
        {
            Attack = Owner.GetElementAttackPower(Cockatrice.ATTACK_NUMBERS.TAIL),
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
        
        // Poison uses the absolute damage type, with damage and duration taken from the owner, and
        // it is sent in the same operator call as the hit.
        ToBePosionStatusOperation toBePoisonStatusOperation = new ToBePosionStatusOperation()
        {
            type = (int)POISON_DAMAGE_TYPE.ABSOLUTE,
            damage = Owner.GetTailPoisonDamage(),
            turn_count = Owner.GetTailPoisonTurn()
        };
        
        target.Operator.ExecuteOperations(
            operation,
            hitEffectOperation,
            toBePoisonStatusOperation);
        
        Owner.PlayAttrEffect(new[] { basicAttack, elementAttack }, target);
    }
}
