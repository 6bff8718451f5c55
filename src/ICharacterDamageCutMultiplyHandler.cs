/// <summary>
/// On the defender: a share of each hit's damage that is cut (0..1); the shares add up.
/// </summary>
public interface ICharacterDamageCutMultiplyHandler
{
    float OnCharacterDamageCutMultiply(CharacterBase attacker, AttackAttributes attackAttributes, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE);
}
