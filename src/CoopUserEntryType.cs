/// <summary>
/// The seat a user takes in a co-op battle.
/// </summary>
public enum CoopUserEntryType
{
    Host,
    Guest,
}
