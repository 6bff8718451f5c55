/// <summary>
/// Bits of AttackInfo.flag set by link skills.
/// </summary>
public static class ATTACK_INFO_FLAGS
{
	/// <summary>
	/// The link attack bit: CharacterBase adds the target's link-skill resistance for it.
	/// </summary>
	public const int IGNORE_INVINCIBLE_ATTACK = 2;
}
