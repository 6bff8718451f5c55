/// <summary>
/// Each implementer serializes only its own single field, not a whole JSON object.
/// </summary>
public interface IJSONFieldValue
{
    /// <summary>
    /// return a serialized value with JSON format ( "key"::"value" )
    /// </summary>
    string Serialize();
}
