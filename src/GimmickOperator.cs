/*
 * Passes gimmick damage and kill operations to the StageGimmickBase on the same GameObject.
 */
using UnityEngine;

public class GimmickOperator : Operator
{
    public StageGimmickBase Owner;

    void Awake()
    {
        Owner = GetComponent<StageGimmickBase>();
    }

    protected override bool ExecuteOperation(Operation operation)
    {
        if (operation is GimmickDamageOperation)
        {
            DirectDamage((GimmickDamageOperation)operation);
            return true;
        }
        if (operation is GimmickKillOperation)
        {
            Kill((GimmickKillOperation)operation);
            return true;
        }

        // Any other operation type returns false and is left alone.
        return false;
    }

    void DirectDamage(GimmickDamageOperation operation)
    {
        // The damage stays a long value all the way to the gimmick.
        Owner.DamageByDirectDamage(operation.attacker, operation.damage);
    }

    void Kill(GimmickKillOperation operation)
    {
        Owner.Kill(operation.attacker);
    }
}
