/// <summary>
/// Told of the character's attacks taken, damage and death.
/// </summary>
public interface ICharacterStatusObserver : IComponentInterface
{
    void OnCharacterAttacked(CharacterBase attacker, int attackNumber);
    void OnCharacterDamage(CharacterBase target, int damage);
    void OnCharacterDie(CharacterBase target);
}
