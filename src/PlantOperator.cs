/// <summary>
/// Dispatches operations for a plant character. The base operator gets the first try, then two
/// plant operation types are matched by runtime type and handled, and anything else reports false.
/// Skill attack hands its target data to the State_Plant_SkillAttack component before switching
/// state. Spit-up runs the owner's coroutine on this component.
/// </summary>
public class PlantOperator : CharacterOperator
{
    #region Queries

    public Plant Owner { get { return (Plant)base.Owner; } }

    #endregion Queries

    #region Commands

    protected override bool ExecuteOperation(Operation operation)
    {
        if (base.ExecuteOperation(operation)) {
            return true;
        }

        PlantSkillAttackOperation skillAttackOperation = operation as PlantSkillAttackOperation;
        if (null != skillAttackOperation) {
            SkillAttack(skillAttackOperation);
            return true;
        }

        PlantSpitUpOperation spitUpOperation = operation as PlantSpitUpOperation;
        if (null != spitUpOperation) {
            SpitUp(spitUpOperation);
            return true;
        }

        return false;
    }

    private void SkillAttack(PlantSkillAttackOperation operation)
    {
        State_Plant_SkillAttack state = Owner.GetComponent<State_Plant_SkillAttack>();
        state.SetNearestTarget(operation.NearestTarget);
        state.SetInRange(operation.InRange);

        // Target and range are stored before the change so that the state's OnEnter coroutine
        // reads the values from this operation.
        Owner.State.Change(Logic_Character_State.STATE.SKILL_ATTACK);
    }

    private void SpitUp(PlantSpitUpOperation operation)
    {
        StartCoroutine(Owner.SpitUpTargetThenFinishturn(operation.Point, operation.Damage));
    }

    #endregion Commands
}
