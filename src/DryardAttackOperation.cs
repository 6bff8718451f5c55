/*
 * Gives AttackTarget to the owner's DryardAttackState, then switches the owner to ATTACK, where
 * that state carries out the hit.
 */
using UnityEngine;

///<summary>
/// モンスターの攻撃オペレーション
///</summary>
public class DryardAttackOperation : Operation
{
    public CharacterBase AttackTarget;

    public override void Execute (Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var attack = owner.ComponentCache.GetComponent<DryardAttackState>(true);
        attack.SetAttackTarget(AttackTarget);
        owner.State.Change(Logic_Character_State.STATE.ATTACK, true);
    }
}
