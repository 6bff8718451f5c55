/// <summary>
/// Handles the queen being hit. On entry it freezes the rigidbody and stops any running knock-back.
/// A new knock-back starts only if the queen can be knocked back and the stored parameter has a
/// positive duration. The Damage animation then plays, and when it ends the queen goes to DIE at
/// zero or lower HP, or otherwise issues a plain CharacterStateOperation.
/// </summary>
public class QueenDamageState : StateWithSession
    , ICharacterDamageState
{
    private KnockBackParameter _knockBackParameter = null;

    #region Queries

    public Queen Owner { get { return (Queen)base.Owner; } }

    public KnockBackParameter KnockBackParameter { get { return _knockBackParameter; } set { _knockBackParameter = value; } }

    #endregion Queries

    #region Commands

    public void SetKnockBackParameter(KnockBackParameter parameter)
    {
        _knockBackParameter = parameter;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        Owner.FreezeRigidbody();

        StageObjectUtils.StopKnockBack(Owner);

        if(Owner.CanKnockBack && _knockBackParameter != null && _knockBackParameter.Duration >= float.Epsilon){
            StageObjectUtils.StartKnockBack(Owner, _knockBackParameter);
        }

        var afterDamageCallback  = new CharacterAnimation.AnimationAction();
        afterDamageCallback.timing = 1f;
        afterDamageCallback.action = () =>
        {
            if (Owner.Status.HP <= 0)
            {
                Owner.Operator.ExecuteOperations(new CharacterStateOperation() { State = Logic_Character_State.STATE.DIE });
            }
            else
            {
                Owner.Operator.ExecuteOperations(new CharacterStateOperation());
            }
        };

        Owner.Animation.Play("Damage", afterDamageCallback);

        // HP is also checked at once, so a fatal hit requests DIE without waiting for the
        // animation; the callback may request DIE again if it still fires.
        if (Owner.Status.HP <= 0)
        {
            Owner.Operator.ExecuteOperations(new CharacterStateOperation() { State = Logic_Character_State.STATE.DIE });
        }
    }

    public override void OnExit()
    {
        // Clearing the parameter on exit keeps a later hit that sets none from reusing this one.
        _knockBackParameter = null;
        base.OnExit();
    }

    #endregion Commands
}
