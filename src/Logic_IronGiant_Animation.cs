/// <summary>
/// Drives the IronGiant animator through bool parameters. Each Play method sets one named bool to
/// true and its Stop partner sets it back to false, with each name turned into a hash by
/// AnimatorHashes.GetHash. Dead has no Stop partner here, so this class never clears it once set.
/// The sword state uses the Move and AttackBlade pairs.
/// </summary>
public class Logic_IronGiant_Animation : CharacterAnimation
{
	/// <summary>
	/// These are animator parameter names; each must match a bool parameter in the animator
	/// controller.
	/// </summary>
	public const string HASH_MOVE = "Move";
	public const string HASH_ATTACK_BLADE = "AttackBlade";
	public const string HASH_ATTACK_MAGIC = "AttackMagic";
	public const string HASH_ATTACK_BEAM = "AttackBeam";
	public const string HASH_DAMAGE = "Damage";
	public const string HASH_DEAD = "Dead";

	public void PlayMove()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_MOVE ), true );
	}

	public void StopMove()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_MOVE ), false );
	}

	public void PlayAttackBlade()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_ATTACK_BLADE ), true );
	}

	public void StopAttackBlade()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_ATTACK_BLADE ), false );
	}

	public void PlayAttackMagic()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_ATTACK_MAGIC ), true );
	}

	public void StopAttackMagic()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_ATTACK_MAGIC ), false );
	}

	public void PlayAttackBeam()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_ATTACK_BEAM ), true );
	}

	public void StopAttackBeam()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_ATTACK_BEAM ), false );
	}

	public void PlayDamage()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_DAMAGE ), true );
	}

	public void StopDamage()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_DAMAGE ), false );
	}

	public void PlayDead()
	{
		this.CacheAnimator.SetBool( AnimatorHashes.GetHash( HASH_DEAD ), true );
	}
}
