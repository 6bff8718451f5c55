using System;

/// <summary>
/// Marks a component whose RestoreField fields (and IRestorable data) are saved with its object.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class RestorableClassAttribute : Attribute
{
}
