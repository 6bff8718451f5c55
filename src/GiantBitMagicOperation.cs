/*
 * Passes the attack target to GiantBitMagicState and switches the owner into the magic state,
 * which performs the attack and ends the turn.
 */
using UnityEngine;

/// <summary>
/// 魔法オペレーション
/// </summary>
public class GiantBitMagicOperation : Operation
{
    public CharacterBase AttackTarget;
    
    public override void Execute(Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var magicState = owner.ComponentCache.GetComponent<GiantBitMagicState>(true);
        magicState.Target = AttackTarget;
        owner.State.Change(Logic_Character_State.STATE.GIANT_BIT_MAGIC, true);
    }
}
