/// <summary>
/// Accepts a string array of elements as unique parameters.
/// </summary>
public interface IHasUniqueParameter
{
    void SetUniqueParameter(string[] elements);
}
