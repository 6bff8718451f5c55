using System;

/// <summary>
/// Marks a component whose public fields are all saved and restored, keyed by field name.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class RestorableAttribute : Attribute
{
}
