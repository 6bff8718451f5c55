/*
 * Commands that drive the Minotaur through its operator. Every operation except the guard-level
 * one follows the same steps. It casts the operator to CharacterOperator to reach the owner,
 * fetches the matching state component from ComponentCache, copies its fields into that component,
 * and changes to the state key with execute_transition. This way the state holds its data before
 * it is entered. The guard-level operation calls SetGuardLevel directly and changes no state.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// Operate attack action
/// </summary>
public class MinotaurAttackOperation : Operation
{
    public CharacterBase AttackTarget;

    public override void Execute(Operator opr)
    {
        // The cast throws if the operator is not a CharacterOperator.
        CharacterBase chara = ((CharacterOperator)opr).Owner;

        var attackState = chara.ComponentCache.GetComponent<MinotaurAttackState>(true);
        attackState.SetAttackTarget(AttackTarget);

        // The state is entered through the generic ATTACK key. The target set above reaches the
        // attack only if that key runs the MinotaurAttackState fetched here.
        chara.State.Change(Logic_Character_State.STATE.ATTACK, execute_transition: true);
    }

}

/// <summary>
/// Move operation
/// </summary>
public class MinotaurMoveOperation : Operation
{
    public Vector3 TargetPoint;

    public override void Execute(Operator opr)
    {
        // The as cast gives null for an owner that is not a Minotaur, and the next line would then
        // throw.
        Minotaur chara = ((CharacterOperator)opr).Owner as Minotaur;

        var attackState = chara.ComponentCache.GetComponent<MinotaurMoveState>(true);
        // The target point is stored on the move state before the change, so the state has it on
        // entry.
        attackState.TargetPoint = TargetPoint;

        chara.State.Change(Logic_Character_State.STATE.MINOTAUR_MOVE, execute_transition: true);
    }
}

/// <summary>
/// Charge attack operation
/// </summary>
public class MinotaurChargeAttackOperation : Operation {
    public Vector3 TargetPoint;
    public override void Execute(Operator opr) {
        CharacterBase chara = ((CharacterOperator)opr).Owner;

        var chargeAttackState = chara.ComponentCache.GetComponent<MinotaurChargeAttackState>(true);
        chargeAttackState.SetTargetPoint(TargetPoint);

        chara.State.Change(Logic_Character_State.STATE.MINOTAUR_CHARGE_ATTACK, execute_transition: true);
    }

}

/// <summary>
/// Guard level operation
/// </summary>
public class MinotaurGuardLevelOperation : Operation {
    public Minotaur.GUARD_LEVEL GuardLevel;

    public override void Execute(Operator opr) {
        var chara = (Minotaur)((CharacterOperator)opr).Owner;
        // Applied immediately, without a state change or a turn finish.
        chara.SetGuardLevel(GuardLevel);
    }
}

/// <summary>
/// Dark Attack operation
/// </summary>
public class MinotaurDarkAttackOperation : Operation {
    public CharacterBase target;
    public override void Execute(Operator opr) {
        CharacterBase chara = ((CharacterOperator)opr).Owner;

        var state = chara.ComponentCache.GetComponent<MinotaurDarkAttackState>(true);
        // A null target is passed through unchanged. MinotaurDarkAttackState then ends the turn
        // without attacking.
        state.SetAttackTarget(target);

        chara.State.Change(Logic_Character_State.STATE.MINOTAUR_DARK_ATTACK, execute_transition: true);
    }
}

/// <summary>
/// Guard operation
/// </summary>
public class MinotaurGuardOperation : Operation {
    public bool Guard;
    public CharacterBase target;

    public override void Execute(Operator opr) {
        CharacterBase chara = ((CharacterOperator)opr).Owner;

        var state = chara.ComponentCache.GetComponent<MinotaurGuardState>(true);
        // Both fields must be set before the change, because MinotaurGuardState reads them in
        // OnEnter.
        state.Guard = Guard;
        state.Target = target;

        chara.State.Change(Logic_Character_State.STATE.MINOTAUR_GUARD, execute_transition: true);
    }
}

/// <summary>
/// Rage operation
/// </summary>
public class MinotaurRageOperation : Operation {
    public bool rage;

    public override void Execute(Operator opr) {
        CharacterBase chara = ((CharacterOperator)opr).Owner;

        var state = chara.ComponentCache.GetComponent<MinotaurRageState>(true);
        // With rage set to false, MinotaurRageState only returns to WAIT and finishes the turn.
        state.Rage = rage;

        chara.State.Change(Logic_Character_State.STATE.MINOTAUR_RAGE, execute_transition: true);
    }
}
