/// <summary>
/// On the attacker: told after its hit has damaged the target. finalDamage includes comboDamage.
/// </summary>
public interface ICharacterAttackHandler
{
    void OnCharacterAttack(CharacterBase target, int finalDamage, int comboDamage, AttackAttributes attackAttributes, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE);
}
