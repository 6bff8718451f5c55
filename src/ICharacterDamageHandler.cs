/// <summary>
/// Told by the character's status after it has taken damage.
/// </summary>
public interface ICharacterDamageHandler
{
    void OnCharacterDamage(CharacterBase target, int damage, AttackAttributes attackAttributes, CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE);
}
