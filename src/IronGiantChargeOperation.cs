/// <summary>
/// Adds one charge when the owner is an IronGiant; otherwise it does nothing.
/// </summary>
public class IronGiantChargeOperation : Operation
{
	public override void Execute(Operator opr)
	{
		var me = (opr as CharacterOperator).Owner as IronGiant;
		if(me != null)
		{
			me.PlayCharge();
		}
	}
}
