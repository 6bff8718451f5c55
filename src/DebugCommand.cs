/*
 * Finds every static method marked with DebugCommandAttribute in all loaded assemblies, indexes
 * each by its command name and aliases, and runs them from string input. Initialize_DebugCommand
 * must run first: it fills both dictionaries, and the lookup methods read them without a null
 * check (IsCached tells whether that has happened). RunCommand tries the primary name before the
 * aliases, and InvokeMethod converts each string argument to its parameter type before calling the
 * method by reflection. The help text is built from the parameter names and from the attribute's
 * description and aliases.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Reflection;

public static class DebugCommand
{
	/// <summary>
	/// Null until Initialize_DebugCommand runs; keyed by each attribute's command name.
	/// </summary>
	static Dictionary<string, MethodInfo> cachedMethods;
	static Dictionary<string, MethodInfo> aliasMethods;
	/// <summary>
	/// DeclaredOnly makes each type report only its own methods, so a method is found once, through
	/// the type that declares it.
	/// </summary>
	static readonly BindingFlags methodBindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	
	public static bool IsCached { get { return cachedMethods != null; } }

	/// <summary>
	/// Dictionary.Add throws ArgumentException when two methods share a command name or an alias,
	/// so duplicates stop initialization. Calling this again builds fresh dictionaries and rescans.
	/// </summary>
	public static void Initialize_DebugCommand()
	{
		cachedMethods = new Dictionary<string, MethodInfo>();
		aliasMethods = new Dictionary<string, MethodInfo>();
		
		var methods = FindMethodsFromAssemblies();
		foreach(var method in methods)
		{
			// Never null here, because FindMethodsFromAssemblies keeps only methods that carry the
			// attribute.
			var attr = GetDebugCommandAttribute(method);
			cachedMethods.Add(attr.command, method);
			if(attr.aliases != null)
			{
				foreach(var alias in attr.aliases)
				{
					aliasMethods.Add(alias, method);
				}
			}
		}
	}

	/// <summary>
	/// run the command with an argument array
	/// </summary>
	public static object RunCommand(string command, string[] args)
	{
		MethodInfo method;
		// A name found in both dictionaries runs the command, not the alias. The null result
		// stands both for an unknown name and for a void method, since Invoke returns null for
		// void.
		if(cachedMethods.TryGetValue(command, out method))
		{
			return InvokeMethod(method, args);
		}
		if(aliasMethods.TryGetValue(command, out method))
		{
			return InvokeMethod(method, args);
		}
		return null;
	}

	/// <summary>
	/// get all of commands
	/// </summary>
	public static IEnumerable<string> GetCommands()
	{
		// Only primary names are listed, without aliases, sorted with the default string comparer.
		var keys = cachedMethods.Keys;
		return keys.OrderBy(command => command);
	}

	/// <summary>
	/// get a description of the specified command
	/// e.g.) for "debuglog", we use "debuglog <...> | <...>" for argument description, 
	/// and the description "set true if you want to enable debug log." is referenced from the DebugCommandAttribute 
	/// </summary>
	public static string GetCommandString(string command)
	{
		MethodInfo method;
		// Aliases are not looked up, so passing an alias returns null.
		if(cachedMethods.TryGetValue(command, out method))
		{
			DebugCommandAttribute attr = GetDebugCommandAttribute(method);
			StringBuilder sb = new StringBuilder();
			
			sb.Append(command);
			int count = 0;
			foreach(var param in method.GetParameters())
			{
				sb.Append(" ");
				sb.AppendFormat("<{0}>", param.Name);
				++count;
			}

			// With the summary's example, a method "debuglog" with one parameter "enable" and one
			// alias "dl" yields "debuglog <enable>", then a tab-indented description line, then
			// "Alias: dl".
			sb.AppendFormat("\n\t{0}", attr.description ?? "No description.");
			
			if(attr.aliases != null)
			{
				if(attr.aliases.Length >= 2)
				{
					sb.AppendFormat("\n\tAliases: {0}", string.Join(", ", attr.aliases));
				}
				else if(attr.aliases.Length >= 1) {
					sb.AppendFormat("\n\tAlias: "+attr.aliases.First());
				}
			}
			return sb.ToString();
		}
		
		return null;
	}
	
	public static IEnumerable<string> GetAliases(string command)
	{
		MethodInfo method;
		// Only primary names resolve; an unknown name gives an empty sequence, not null.
		if(cachedMethods.TryGetValue(command, out method))
		{
			DebugCommandAttribute attr = GetDebugCommandAttribute(method);
			if(attr.aliases != null)
			{
				return attr.aliases;
			}
		}
		return Enumerable.Empty<string>();
	}

	/// <summary>
	/// find methods which have DebugCommandAttribute from all assemblies
	/// </summary>
	static MethodInfo[] FindMethodsFromAssemblies()
	{
		var methods = new List<MethodInfo>();
		var types = GetAllClassesAndValueTypes();
		foreach(var type in types)
		{
			var _methods = type.GetMethods(methodBindingFlags);
			foreach(var method in _methods)
			{
				DebugCommandAttribute attr = GetDebugCommandAttribute(method);
				if(attr == null) { continue; }
				// Violations throw instead of being skipped, so one badly marked method aborts the
				// whole scan.
				if(!method.IsStatic) { throw new InvalidOperationException("Debug command method must be static: " + GetMethodName(method)); }
				if(method.IsGenericMethod) { throw new InvalidOperationException("Debug command method must be non-generic: " + GetMethodName(method)); }

				methods.Add(method);
			}
		}
		return methods.ToArray();
	}

	/// <summary>
	/// Arguments are consumed in order, one per parameter. Extra arguments are ignored, and fewer
	/// arguments give a shorter array, which Invoke must still accept for the method's parameter
	/// count.
	/// </summary>
	static object InvokeMethod(MethodInfo method, string[] args)
	{
		var pass = new List<object>();

		int count = 0;
		foreach(var param in method.GetParameters())
		{
			if(count >= args.Length) { break; }

			// For example, "3" becomes the int 3 for an int parameter. Text that cannot be parsed
			// throws FormatException.
			var changedType = Convert.ChangeType(args[count], param.ParameterType);
			pass.Add(changedType);

			++count;
		}
		
		return method.Invoke(null, pass.ToArray());
	}

	static string GetMethodName(MethodInfo method)
	{
		return string.Format("{0}.{1}", method.DeclaringType, method.Name);
	}
	
	static IEnumerable<Type> GetAllClassesAndValueTypes()
	{
		foreach(var assembly in AppDomain.CurrentDomain.GetAssemblies()) 
		{
			foreach(var type in assembly.GetTypes()) 
			{
				// Interfaces are skipped. Enums and structs pass, because they are value types.
				if(type.IsClass == false && type.IsValueType == false) { continue; }

				yield return type;
			}
		}
	}
	
	
	static DebugCommandAttribute GetDebugCommandAttribute(MethodInfo method)
	{
		// Inherited attributes are ignored; if several are present, the first is used.
		DebugCommandAttribute[] attributes = (DebugCommandAttribute[])method.GetCustomAttributes(typeof(DebugCommandAttribute), false);
		if(attributes.Length > 0) 
		{
			return attributes[0];
		}
		return null;
	}
}
