/// <summary>
/// The element of a dragon's fire ball, as the attack attribute bits that
/// DamageUtils.GetElementsFromBit reads back.
/// </summary>
public static class Element
{
	public const int None = (int)AttackAttributes.None;
	public const int Fire = (int)AttackAttributes.Fire;
	public const int Cold = (int)AttackAttributes.Ice;
	public const int Holy = (int)AttackAttributes.Shine;
	public const int Wind = (int)AttackAttributes.Wind;
}
