/// <summary>
/// On the defender: a factor multiplied into the damage of each hit it takes.
/// </summary>
public interface ICharacterDamageMultiplyHandler
{
    float OnCharacterDamageMultiply(CharacterBase attacker, AttackAttributes attackAttributes, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE);
}
