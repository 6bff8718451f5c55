/// <summary>
/// The weapon types of the bundled player parameters, numbered as Equipment.Weapon.Type (Sword is
/// the blade, Spear the rod).
/// </summary>
public enum WeaponType
{
	Sword,
	Hammer,
	Lance,
	Spear,
	Glove,
}
