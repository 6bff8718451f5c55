/// <summary>
/// Run through a CharacterOperator, it hands AttackTarget to the owner's CrabAttackState component
/// and then switches the owner into the ATTACK state.
/// </summary>
public class CrabAttackOperation : Operation {
    public CharacterBase AttackTarget;

    public override void Execute(Operator opr) {
       
        CharacterBase _owner = ((CharacterOperator)opr).Owner;
        CrabAttackState _attackState = _owner.GetComponent<CrabAttackState>();
        _attackState.SetAtttackTarget(AttackTarget);
        _owner.State.Change(Logic_Character_State.STATE.ATTACK, true);
    }
}
