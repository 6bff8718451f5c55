/*
 * Plays the crab's attack action, with this state as both the action's parameter and its message
 * receiver. The action's damage-time message deals damage to the stored character. When the
 * action's coroutine completes, the crab returns to the default state and ends its turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CrabAttackState : StateWithSession, IHaveTarget, IHaveMessageReceiver, ICharacterActionParam
{
    private CharacterBase targetCharacter;

    private Crab Owner { get { return (Crab)base.Owner; } }


    #region IHaveTarget Members

    public void SetAtttackTarget(CharacterBase target)
    {
        // Keeps both the position, for the action's target property, and the character, for the
        // damage call.
        this.target = target.CacheTrans.position;
        this.targetCharacter = target;
    }

    #endregion IHaveTarget Members

    #region IHaveMessageReceiver Members

    public MonoBehaviour receiver
    {
        get
        {
            return this;
        }
    }

    #endregion IHaveMessageReceiver Members

    public Vector3 target { get; private set; }

    #region State<CharacterBase> Members

    public override void OnEnter()
    {
        StartCoroutine(PlayAction());
    }

    #endregion State<CharacterBase> Members

    #region Coroutine

    IEnumerator PlayAction()
    {
        yield return Owner.attackAction
            .SetOwner(Owner)
            .SetParam(this)
            .Play();

        Owner.Operator.ExecuteOperations(
            new CharacterStateOperation(),
            new FinishTurnOperation()
        );
    }

    #endregion Coroutine

    #region Receive Action Message 

    private void OnDamageTime()
    {
        Owner.ExecuteAttackOperation(targetCharacter);
    }

    #endregion Receive Action Message 
}
