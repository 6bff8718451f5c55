/*
 * Operation that hands its TargetPoints to the owner's WolfSoulScatter component through Scat.
 */
using UnityEngine;

public class WolfSoulScatterOperation : Operation
{
    public Vector3[] TargetPoints;
    public override void Execute(Operator opr)
    {
        var owner = ((CharacterOperator)opr).Owner;
        var scatter = owner.GetComponent<WolfSoulScatter>();
        scatter.Scat(TargetPoints);
    }
}
