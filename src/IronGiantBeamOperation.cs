/// <summary>
/// Passes the chosen target to the owner's IronGiantBeamState component, then switches the
/// character into the beam state.
/// </summary>
public class IronGiantBeamOperation : Operation
{
	public CharacterBase AttackTarget;

	public override void Execute(Operator opr)
	{
        var owner = (opr as CharacterOperator).Owner;
        var state = owner.ComponentCache.GetComponent<IronGiantBeamState>();
        state.Target = AttackTarget;
        owner.State.Change(Logic_Character_State.STATE.IRON_GIANT_BEAM);
	}
}
