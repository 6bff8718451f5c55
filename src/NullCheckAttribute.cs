using System;

/// <summary>
/// Marks a serialized field that must be assigned; the editor reports it while it is empty.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class NullCheckAttribute : Attribute
{
}
