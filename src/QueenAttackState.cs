/*
 * Runs the queen's basic attack on the target set by QueenAttackOperation. On entry it turns
 * toward the target, waits 0.2 seconds, then plays Attack with three timed callbacks: damage at
 * timing 0.5, then a state-change operation and a turn finish, both at timing 1. Without a target
 * it ends the turn at once. OnExit clears the target, so each entry needs a fresh one.
 */
using UnityEngine;
using System.Linq;

public class QueenAttackState : StateWithSession
{
    private CharacterBase _attackTarget = null;

    #region Queries

    public Queen Owner { get { return (Queen)base.Owner; } }

    public CharacterBase AttackTarget { get { return _attackTarget; } set { _attackTarget = value; } }

    #endregion Queries

    #region Commands

    public override void OnEnter()
    {
        base.OnEnter();

        // Unity's bool conversion also treats a destroyed target as missing, so this branch covers
        // destroyed targets as well as null ones.
        if (!_attackTarget)
        {
            Debug.Log("AttackState has no attack target!", this);
            Owner.Operator.ExecuteOperations(new CharacterStateOperation(), new FinishTurnOperation());
            return;
        }

        var dealDamageAction = new CharacterAnimation.AnimationAction();
        dealDamageAction.timing = 0.5f;
        dealDamageAction.action = () =>
        {
            DealDamage(_attackTarget);
        };

        // Both closing actions share timing 1 and are passed to Play in the order state change,
        // then finish turn.
        var stateChangeAction = new CharacterAnimation.AnimationAction();
        stateChangeAction.timing = 1f;
        stateChangeAction.action = () =>
        {
            Owner.Operator.ExecuteOperations(new CharacterStateOperation());
        };

        var finishTurnAction = new CharacterAnimation.AnimationAction();
        finishTurnAction.timing = 1f;
        finishTurnAction.action = () =>
        {
            Owner.Operator.ExecuteOperations(new FinishTurnOperation());
        };

        AIUtil.LookAtTarget(Owner, _attackTarget, 0.2f);
        // The animation is delayed by the same 0.2 passed to LookAtTarget, so the attack plays
        // after the turn toward the target.
        UnityUtils.InvokeAfterSeconds(this, 0.2f, () =>
        {
            Owner.Animation.Play("Attack", dealDamageAction, stateChangeAction, finishTurnAction);
        });
    }

    public override void OnExit()
    {
        _attackTarget = null;
        base.OnExit();
    }

    private void DealDamage(CharacterBase target)
    {
        Operation operation;

        // attack carries the raw index-0 power, or the default when the list is shorter.
        // attackInfos carries the element-adjusted power with the index-0 attribute. Both feed the
        // attribute effect and the damage operation.
        AttackInfo attack = new AttackInfo()
        {
            Attack = Owner.Parameter.AttackPowers.ElementAtOrDefault(Queen.ATTACK_NUMBERS.ATTACK)
        };

        AttackInfo[] attackInfos = new AttackInfo[]
        {
            new AttackInfo()
            {
                Attack = Owner.GetElementAttackPower(Queen.ATTACK_NUMBERS.ATTACK),
                Attributes = Owner.attributes[Queen.ATTACK_NUMBERS.ATTACK],
            }
        };


        // With no attribute on the basic attack, the plain hit effect plays on the target;
        // otherwise both infos drive the attribute effect.
        if (Owner.attributes[Queen.ATTACK_NUMBERS.ATTACK] == AttackAttributes.None)
        {
            // 既存エフェクトを再生
            HitEffectOperation hitEffectOperation = Owner.Effect.CreateHitEffectParameter();
            target.Operator.ExecuteOperations(hitEffectOperation);
        }
        else
        {
            // 属性エフェクトを再生
            Owner.PlayAttrEffect(new AttackInfo[] { attack, attackInfos[0] }, target);
        }

        operation = Owner.CreateDamageOperation(target, attack, DAMAGE_FLAGS.CHANGE_INTO_DAMAGE_STATE, 3f, 0.8f, attackInfos);
        // The damage operation, flagged to change the target into its damage state, runs on the
        // target's own operator rather than the queen's.
        target.Operator.ExecuteOperations(operation);
    }

    #endregion Commands
}
