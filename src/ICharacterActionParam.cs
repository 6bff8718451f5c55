/// <summary>
/// Marks a state that hands itself to a CharacterActionBase as its parameter.
/// </summary>
public interface ICharacterActionParam
{
}
