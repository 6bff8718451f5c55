/*
 * Gives AttackTarget to DryardRangeAttackState and switches to DRYARD_RANGE_ATTACK. DryardAI uses
 * it for targets within NEAR_RANGE.
 */
using UnityEngine;

public class DryardRangeAttackOperation : Operation
{
    public CharacterBase AttackTarget;

    public override void Execute (Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var attack = owner.ComponentCache.GetComponent<DryardRangeAttackState>(true);
        attack.SetAttackTarget(AttackTarget);
        owner.State.Change(Logic_Character_State.STATE.DRYARD_RANGE_ATTACK, true);
    }
}
