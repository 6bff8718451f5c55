using System;

/// <summary>
/// Marks a field that is saved and restored under the given key.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class RestoreFieldAttribute : Attribute
{
    public RestoreFieldAttribute(string key)
    {
        Key = key;
    }

    public string Key { get; private set; }
}
