/// <summary>
/// Charge state for the queen. It plays the Charge animation and sets speed 30 before the base
/// charge logic runs, and on reaching a target it issues a QueenAttackOperation.
/// </summary>
public class QueenChargeState : ChargeStateBase
{
    #region Commands

    protected override void Attack(CharacterBase target)
    {
        Owner.Operator.ExecuteOperations(new QueenAttackOperation() { AttackTarget = target });
    }

    public override void OnEnter()
    {
        Owner.Animation.Play("Charge");

        MoveSpeed = 30f;

        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    #endregion Commands
}
