using System;

/// <summary>
/// Finds a class by its name, as stored in the skill and packet data.
/// </summary>
public static class TypeHelper
{
	/// <summary>
	/// Looks in every loaded assembly; an unknown name gives null, or throws when throwOnError is
	/// set.
	/// </summary>
	public static Type GetType(string typeName, bool throwOnError = false)
	{
		var type = Type.GetType(typeName);
		if (type != null) {
			return type;
		}
		foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
			type = assembly.GetType(typeName);
			if (type != null) {
				return type;
			}
		}
		if (throwOnError) {
			throw new TypeLoadException("Type not found: " + typeName);
		}
		return null;
	}
}
