/*
 * Gives AttackTarget to DryardStraightAttackState and switches to DRYARD_STRAIGHT_ATTACK. DryardAI
 * uses it for targets beyond NEAR_RANGE.
 */
using UnityEngine;

public class DryardStraightAttackOperation : Operation
{
    public CharacterBase AttackTarget;

    public override void Execute (Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var attack = owner.ComponentCache.GetComponent<DryardStraightAttackState>(true);
        attack.SetAttackTarget(AttackTarget);
        owner.State.Change(Logic_Character_State.STATE.DRYARD_STRAIGHT_ATTACK, true);
    }
}
