/*
 * Charge movement for a mini dragon. On reaching its target it issues the charge attack operation,
 * and its move speed is fixed at 17 when the component wakes.
 */
using UnityEngine;

public class MiniDragonChargeMoveState : ChargeStateBase
{
    public MiniDragonChargeMoveState()
    {
    }

    protected override void Attack(CharacterBase target)
    {
        var attackOperation = new MiniDragonChargeAttackOperation { AttackTarget = target };
        Owner.Operator.ExecuteOperations(attackOperation);
    }

    void Awake()
    {
        MoveSpeed = 17f;
    }
}
