/// <summary>
/// Anything that can attack or be attacked and reports its stats for the damage calculation.
/// </summary>
public interface IBattleCharacter
{
    BattleCharacterStats GetStats();
}
