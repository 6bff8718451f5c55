/*
 * Drives the mole's animator through paired Play and Stop methods, each setting one boolean
 * parameter to true or false. Each parameter name is turned into a hash with
 * AnimatorHashes.GetHash on every call. No method clears any flag other than its own. A caller
 * that starts an action must therefore end it with the matching Stop call, or the flag stays true.
 */
using UnityEngine;

public class Logic_Mole_Animation : CharacterAnimation {
    /// <summary>
    /// These strings are animator parameter names. They are hashed at call time, so renaming a
    /// constant changes which animator parameter is driven.
    /// </summary>
    public const string HASH_SCRATCH_ATTACK = "ScratchAttack";
    public const string HASH_DIVE = "Dive";
    public const string HASH_GRAVE_ATTACK = "GraveAttack";
    public const string HASH_MOVE = "Move";
    /// <summary>
    /// The damage pair drives the parameter named NormalDamage.
    /// </summary>
    public const string HASH_DAMAGE = "NormalDamage";
    public const string HASH_DEAD = "Dead";
    public const string HASH_DEFENSE_UP = "DefenseUp";
    public const string HASH_DIVE_ATTACK = "DiveAttack";

    /// <summary>
    /// Sets ScratchAttack to true. It stays true until StopScratchAttack is called, because nothing
    /// else here resets it.
    /// </summary>
    public void PlayScratchAttack() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_SCRATCH_ATTACK), true);
    }

    public void StopScratchAttack() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_SCRATCH_ATTACK), false);
    }

    public void PlayDive() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DIVE), true);
    }

    public void StopDive() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DIVE), false);
    }

    public void PlayGraveAttack() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_GRAVE_ATTACK), true);
    }

    public void StopGraveAttack() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_GRAVE_ATTACK), false);
    }

    public void PlayMove() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_MOVE), true);
    }

    public void StopMove() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_MOVE), false);
    }

    public void PlayDamage() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DAMAGE), true);
    }

    public void StopDamage() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DAMAGE), false);
    }

    public void PlayDead() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DEAD), true);
    }

    public void StopDead() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DEAD), false);
    }

    /// <summary>
    /// The method names end in UP, but the parameter set is the DefenseUp constant. Only the string
    /// constant decides which parameter changes.
    /// </summary>
    public void PlayDefenseUP() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DEFENSE_UP), true);
    }

    public void StopDefenseUP() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DEFENSE_UP), false);
    }

    /// <summary>
    /// DiveAttack has its own flag, separate from Dive. Setting one leaves the other as it was.
    /// </summary>
    public void PlayDiveAttack() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DIVE_ATTACK), true);
    }

    public void StopDiveAttack() {
        CacheAnimator.SetBool(AnimatorHashes.GetHash(Logic_Mole_Animation.HASH_DIVE_ATTACK), false);
    }
} // Logic_Mole_Animation
