/// <summary>
/// Quest kinds: Normal 0, ProtectNPC 1, LimitTurn 2.
/// </summary>
public enum QuestType
{
    Normal,
    ProtectNPC,
    LimitTurn,
}
