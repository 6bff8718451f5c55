/// <summary>
/// Weapon levels Low 0, Middle 1, High 2, VeryHigh 3.
/// </summary>
public enum WeaponLevel
{
	Low,
	Middle,
	High,
	VeryHigh,
}
