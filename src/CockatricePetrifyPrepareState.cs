/*
 * Starts the petrify attack and then holds it. The prepare state marks the cockatrice as waiting
 * to petrify and turns it toward the aim point. It then plays Petrify_Prepare, shows the area
 * marker and schedules the pre-breath sound. Its timed actions start the prepare effect and the
 * jaw-bound wait effect, move to the petrify wait state and finish the turn. The wait state loops
 * the Petrify_Wait animation until the execute operation takes over.
 */
using UnityEngine;

public class CockatricePetrifyPrepareState : StateWithSession
{
    const float LOOK_AT_TARGET_TIME_IN_SEC = 0.2f;
    const float EFFECT_DELAY = 0.2f;
    
    Vector3 _attackPoint = Vector3.zero;
    
    public Cockatrice Owner { get { return (Cockatrice)base.Owner; } }
    public Vector3 AttackPoint { get { return _attackPoint; } set { _attackPoint = value; } }
    
    
    public override void OnEnter()
    {
        base.OnEnter();
        
        Owner.IsPetrifyWait = true;
        
        var effectAction = new CharacterAnimation.AnimationAction()
        {
            timing = EFFECT_DELAY,
            action = () =>
            {
                Owner.Effect.ActivateEffect(Owner.Effect.Parameter.Cockatrice_PetrifyPrepare, Owner.CacheTrans.position);
                Owner.Effect.BeginPetrifyWait();
            }
        };

        var stateChangeAction = new CharacterAnimation.AnimationAction()
        {
            timing = 1.0f,
            action = () => Owner.Operator.ExecuteOperations(new CharacterStateOperation()
            {
                State = Logic_Character_State.STATE.COCKATRICE_PETRIFY_WAIT
            })
        };
        
        var finishTurnAction = new CharacterAnimation.AnimationAction()
        {
            timing = 1.0f,
            action = () => Owner.Operator.ExecuteOperations(new FinishTurnOperation())
        };
        
        Owner.LookAtPoint(_attackPoint, LOOK_AT_TARGET_TIME_IN_SEC);
        UnityUtils.InvokeAfterSeconds(this, LOOK_AT_TARGET_TIME_IN_SEC, () =>
        {
            Owner.Animation.Play("Petrify_Prepare", effectAction, stateChangeAction, finishTurnAction);
            Owner.ShowPetrifyArea();
            
            // The sound plays 0.2 + 0.1 = 0.3 s after the animation starts, which is 0.5 s after
            // entry once the 0.2 s turn is included.
            UnityUtils.InvokeAfterSeconds(this, EFFECT_DELAY + 0.1f, () => {
                Owner.Sound.PlayPreBreath();
            });
        });
    }
    
    public override void OnExit()
    {
    }
}

[StationaryState]
public class CockatricePetrifyWaitState : State_Character_Wait
{
    public Cockatrice Owner { get { return (Cockatrice)base.Owner; } }
    
    public override void OnEnter()
    {
        Owner.Animation.Play("Petrify_Wait");
        
        base.OnEnter();
    }
    
    public override void OnExit()
    {
        // The rigidbody is freed on exit only for characters that can be knocked back.
        if (Owner.CanKnockBack)
        {
            Owner.UnfreezeRigidbody();
        }
    }
}
