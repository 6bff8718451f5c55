/*
 * Clears the bit's charge only when its stored ID matches the given giant's StaticID, so a
 * discharge aimed at another giant leaves the link in place.
 */
using UnityEngine;

/// <summary>
/// ビット放電状態オペレーション
/// </summary>
public class GiantBitDischargeOperation : Operation
{
    public IronGiant DischargeTarget;
	public override void Execute(Operator opr)
	{
        var owner = ((CharacterOperator)opr).Owner;
        var giantBit = owner as GiantBit;

        if (giantBit != null && giantBit.MasterTargetSID == DischargeTarget.StaticID)
        {
            giantBit.DischargeEffect();
        }
    }
}
