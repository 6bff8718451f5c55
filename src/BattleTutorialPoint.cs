/// <summary>
/// The moment of a battle at which a battle tutorial (help) shows.
/// </summary>
public enum BattleTutorialPoint
{
	FirstTurnSetup,
	PlayerTurn,
	NPCTurn,
	FailedProtectNPC,
	DefeatBattle,
}
