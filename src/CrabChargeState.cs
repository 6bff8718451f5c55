/*
 * Moves the crab through its charge action and handles what it bumps into. Entry marks walls and
 * same-side objects that already overlap the crab as touched, then the charge plays. If the charge
 * ends without a collision, the crab stops, freezes and waits. A collision cuts the charge short:
 * hitting an opponent leads to the attack operation, and hitting anything else knocks the crab
 * back along the contact normal before it returns to the default state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CrabChargeState : StateWithSession, IHaveTarget, ICharacterActionParam, IKnockBackObserver, IComponentInterface
{
    #region internal model

    private Crab Owner { get { return (Crab)base.Owner; } }

    public Vector3 target { get; private set; }

    public void SetTargetPoint(Vector3 targetPoint)
    {
        this.target = targetPoint;
    }
    #endregion internal model
    public override void OnEnter()
    {
        Owner.CollisionDetector.ClearCache();
        // Combines the two layer bits. For example, with layers 8 and 9 the mask would be 256 |
        // 512 = 768.
        int mask =
        1 << Layers.GetLayer("StageObject") |
        1 << Layers.GetLayer("Wall");
        foreach (var i in StageObjectUtils.GameObjectsIntersectsWith(Owner.GetSphere(), mask))
        {
            if (i == Owner.gameObject) continue;

            var stageObject = i.GetComponent<StageObjectBase>();
            // Stage objects of another player type are skipped. Only walls, objects without
            // StageObjectBase and same-side objects count as already touched.
            if (stageObject && stageObject.PlayerType != Owner.PlayerType) continue;
            Owner.CollisionDetector.MarkObjectAsTouched(i.gameObject);
        }
        StartCoroutine(PlayAction());
    }

    #region Coroutine 

    IEnumerator PlayAction()
    {
        Owner.UnfreezeRigidbody();

        yield return Owner.chargeAction
            .SetOwner(Owner)
            .SetParam(this)
            .Play();

        Owner.StopRigidbody();
        Owner.FreezeRigidbody();
        Owner.State.Change(Logic_Character_State.STATE.WAIT);

        Owner.Operator.ExecuteOperations(
            new FinishTurnOperation()
       );

    }


    #endregion Coroutine

    #region IKnockBackObserver

    public void OnCharacterCollisionEnter(CharacterCollisionInfo collisionInfo)
    {
        // Stopping the coroutine first keeps the normal end of PlayAction from also changing state
        // and finishing the turn.
        StopAllCoroutines();
        Owner.chargeAction.Stop();

        Owner.StopRigidbody();
        Owner.FreezeRigidbody();

        var target = Owner.CollisionDetector.LastHitCharacter;
        if (target && target.PlayerType != Owner.PlayerType)
        {
            Owner.Operator.ExecuteOperations(
            new CrabAttackOperation()
            {
                AttackTarget = target
            });
        }
        else
        {
            var sequence = StageObjectUtils.StartKnockBack(
                 Owner,
                collisionInfo.Contacts.First().normal,
                1.0f,
                0.4f
             );

            InvokeAfterCoroutineWithinSession(
                sequence,
                () => Owner.Operator.ExecuteOperations(
                    new CharacterStateOperation(),
                    new FinishTurnOperation()
                )
            );
        }

    }
    #endregion

    public override void OnExit()
    {
        Owner.CollisionDetector.ClearCache();
        base.OnExit();
    }
}
