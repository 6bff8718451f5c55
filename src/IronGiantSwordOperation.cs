/// <summary>
/// Passes the target to the owner's IronGiantSwordState component, then switches the character into
/// the sword state.
/// </summary>
public class IronGiantSwordOperation : Operation
{
	public CharacterBase AttackTarget;

	public override void Execute(Operator opr)
	{
		var owner = (opr as CharacterOperator).Owner;
		var state = owner.ComponentCache.GetComponent<IronGiantSwordState>();
		state.Target = AttackTarget;
		owner.State.Change(Logic_Character_State.STATE.IRON_GIANT_SWORD);
	}
}
