using System;

/// <summary>
/// Marks a serialized field that the editor fills by name from the object's children, its parents
/// or the whole scene. At run time it only carries its settings.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AutoSetAttribute : Attribute
{
	public AutoSetSearchType SearchType { get; private set; }
	public bool IncludeInactive { get; private set; }

	public AutoSetAttribute() : this(AutoSetSearchType.Children, false) { }

	public AutoSetAttribute(bool includeInactive) : this(AutoSetSearchType.Children, includeInactive) { }

	public AutoSetAttribute(AutoSetSearchType searchType, bool includeInactive = false)
	{
		SearchType = searchType;
		IncludeInactive = includeInactive;
	}
}
