/// <summary>
/// Helpers over monsters.
/// </summary>
public static class MonsterUtils
{
	/// <summary>
	/// The id of a monster's kind at its level, as bonus enemies and defeat counts are keyed:
	/// the character type times 1000 plus the level.
	/// </summary>
	public static int GetLevelID(Monster monster)
	{
		return (int)monster.CharacterType * 1000 + monster.Parameter.Level;
	}
}
