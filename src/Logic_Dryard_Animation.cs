/// <summary>
/// Drives the Dryard's animator through boolean parameters. Each Play method sets one parameter to
/// true and its Stop partner sets it to false, looking up the hash from the name constants below.
/// The states watch AnimatorStateInfo tags separately, so these flags only start or end clips: for
/// example, DryardPollenState sets Pollen, waits for the POLLEN_ATTACK tag to reach 70%, then
/// clears it. Dead has no Stop method, so nothing in this class resets it.
/// </summary>
public class Logic_Dryard_Animation : CharacterAnimation
{
    /// <summary>
    /// Each name must match a bool parameter in the animator controller exactly, including case.
    /// </summary>
    public const string HASH_MOVE = "Move";
    public const string HASH_ATTACK = "Attack";
    public const string HASH_FLOWER = "Flower";
    /// <summary>
    /// The damage flag is stored under NormalDamage, not Damage.
    /// </summary>
    public const string HASH_DAMAGE = "NormalDamage";
    public const string HASH_DEAD = "Dead";
    public const string HASH_GUARD = "Guard";
    public const string HASH_POLLEN = "Pollen";
    public const string HASH_RECALL = "Recall";

    public void PlayMove()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_MOVE), true);
    }

    public void StopMove()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_MOVE), false);
    }

    public void PlayAttack()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_ATTACK), true);
    }

    public void StopAttack()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_ATTACK), false);
    }

    public void PlayFlower()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_FLOWER), true);
    }

    public void StopFlower()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_FLOWER), false);
    }

    public void PlayDamage()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_DAMAGE), true);
    }

    public void StopDamage()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_DAMAGE), false);
    }

    public void PlayGuard()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_GUARD), true);
    }

    public void StopGuard()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_GUARD), false);
    }

    public void PlayDead()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_DEAD), true);
    }

    public void PlayPollen()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_POLLEN), true);
    }

    public void StopPollen()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_POLLEN), false);
    }

    public void PlayRecall()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_RECALL), true);
    }

    public void StopRecall()
    {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_RECALL), false);
    }
}
