/// <summary>
/// Sets a Mole's collision state. With _restore it goes through ChangeCollision; otherwise it goes
/// through SetCollisionState.
/// </summary>
public class MoleChangeCollisionOperation : Operation
{
	public Mole.COLLISION_STATE _collisionState;
	public bool _restore;
	public override void Execute( Operator opr )
	{
		var owner = (Mole)((CharacterOperator)opr).Owner;
		if( _restore ){
			owner.ChangeCollision( _collisionState );
		}else{
			owner.SetCollisionState( _collisionState );
		}
	}
}
