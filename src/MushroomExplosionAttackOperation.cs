/// <summary>
/// Passes the chosen small mushrooms to MushroomExplosionAttackState and forces
/// MUSHROOM_EXPLOSION_ATTACK. The array is set first so that OnEnter can check it.
/// </summary>
public class MushroomExplosionAttackOperation : Operation
{
	public SmallMushroom[] SmallMushrooms;

    public override void Execute( Operator opr )
    {
        var owner = (Mushroom)((CharacterOperator)opr).Owner;
		var state = owner.GetComponent<MushroomExplosionAttackState>();
        
		state.SmallMushrooms = SmallMushrooms;
        owner.State.Change( Logic_Character_State.STATE.MUSHROOM_EXPLOSION_ATTACK, true );
    }
}
