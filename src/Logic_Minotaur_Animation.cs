/// <summary>
/// The minotaur's clips, each driven by an animator bool; every Play is paired with its Stop.
/// </summary>
public class Logic_Minotaur_Animation : CharacterAnimation
{
	/// <summary>
	/// Each name is turned into an animator parameter hash through AnimatorHashes.GetHash on every
	/// call, so these strings must match the bool parameters of the animator controller.
	/// </summary>
	public const string HASH_ATTACK = "Attack";
	public const string HASH_MOVE = "Move";
	public const string HASH_DAMAGE = "NormalDamage";
	public const string HASH_GUARD = "Guard";
	public const string HASH_RAGE = "Rage";

	/// <summary>
	/// SetBool keeps its value until it is changed, so each Play leaves its bool set until the
	/// matching Stop clears it, and several can be true at once.
	/// </summary>
	public void PlayAttack() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_ATTACK), true); }
	public void StopAttack() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_ATTACK), false); }

	public void PlayMove() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_MOVE), true); }
	public void StopMove() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_MOVE), false); }

	public void PlayDamage() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_DAMAGE), true); }
	public void StopDamage() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_DAMAGE), false); }

	public void PlayGuard() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_GUARD), true); }
	public void StopGuard() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_GUARD), false); }

	public void PlayRage() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_RAGE), true); }
	public void StopRage() { CacheAnimator.SetBool(AnimatorHashes.GetHash(HASH_RAGE), false); }
}
