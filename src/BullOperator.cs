/*
 * Bull operator that first lets the base CharacterOperator try each operation. It handles only a
 * leftover BullSkillAttackOperation, passing the target point to the State_Bull_SkillAttack
 * component and switching to SKILL_ATTACK. Anything else returns false as unhandled.
 */
using UnityEngine;

/// <summary>
/// Bullオペレーター
/// </summary>
public class BullOperator : CharacterOperator
{
	public new Bull Owner
	{
		get { return (Bull)base.Owner; }
	}

	#region override method

    protected override bool ExecuteOperation(Operation operation)
    {

        if (base.ExecuteOperation(operation))
        {
            return true;
        }

        if (operation is BullSkillAttackOperation)
        {
            SkillAttack((BullSkillAttackOperation)operation);
            return true;
        }


        return false;
    }

    #endregion

    #region method

    private void SkillAttack(BullSkillAttackOperation operation)
    {
        // State_Bull_SkillAttack must be on the same object, and the point is set before the state
        // change so it is already in place when the state is entered.
        var attackState = Owner.GetComponent<State_Bull_SkillAttack>();
        attackState.SetTargetPoint(operation.TargetPoint);
        Owner.State.Change(Logic_Character_State.STATE.SKILL_ATTACK);
    }

    #endregion
}
