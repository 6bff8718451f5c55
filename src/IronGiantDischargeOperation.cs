/// <summary>
/// Makes an IronGiant owner play its discharge; owners of any other type are ignored.
/// </summary>
public class IronGiantDischargeOperation : Operation
{
	public override void Execute( Operator opr )
	{
		var owner = ( (CharacterOperator)opr ).Owner as IronGiant;
		if ( owner != null )
		{
			owner.PlayDischarge();
		}
	}
}
