/// <summary>
/// Read-only quest fields: boss id, name and required action.
/// </summary>
public interface IQuestData
{
    int BossId { get; }
    string Name { get; }
    int RequiredAction { get; }
}
