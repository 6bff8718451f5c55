/// <summary>
/// Stores the jump target on MushroomJumpAttackState, then forces MUSHROOM_JUMP_ATTACK, so the
/// state starts with its target already set.
/// </summary>
public class MushroomJumpAttackOperation : Operation
{
    public CharacterBase Target;

    public override void Execute( Operator opr )
    {
        var owner = (Mushroom)((CharacterOperator)opr).Owner;
        var state = owner.GetComponent<MushroomJumpAttackState>();
        
		state.Target = Target;
        owner.State.Change( Logic_Character_State.STATE.MUSHROOM_JUMP_ATTACK, true );
    }
}
