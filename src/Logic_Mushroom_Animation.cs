/*
 * Drives the animator's SpecialAttack integer: 1 while the small-mushroom attack plays, and back
 * to 0 when it ends.
 */
using UnityEngine;

public class Logic_Mushroom_Animation : CharacterAnimation
{
    public void BeginSmallMushroomAttack()
    {
        CacheAnimator.SetInteger( AnimatorHashes.GetHash( "SpecialAttack" ), 1 );
    }

    public void EndSmallMushroomAttack()
    {
        CacheAnimator.SetInteger( AnimatorHashes.GetHash( "SpecialAttack" ), 0 );
    }
}
