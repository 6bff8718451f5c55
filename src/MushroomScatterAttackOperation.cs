/*
 * Loads the scatter seed and spawn points onto the mushroom's scatterer before forcing
 * MUSHROOM_SCATTER_ATTACK, so the state uses exactly the values the AI chose.
 */
using UnityEngine;

public class MushroomScatterAttackOperation : Operation
{
    public int RandomSeed;
    public Vector3[] points;
    
    public override void Execute( Operator opr )
    {
        var owner = (Mushroom)((CharacterOperator)opr).Owner;
        
        owner.SmallMushroomScatter.RandomSeed = RandomSeed;
        owner.SmallMushroomScatter.Points = points;
        owner.State.Change( Logic_Character_State.STATE.MUSHROOM_SCATTER_ATTACK, true );
    }
}
