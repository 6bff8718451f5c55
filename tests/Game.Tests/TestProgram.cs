using System;
using System.Reflection;

/// The test assembly's start, for checks that must run in a process of their own: "run <class>
/// <method> [arguments]" calls that static test body (with those string arguments) and ends with 1
/// if it throws.
public static class TestProgram
{
	public static int Main(string[] args)
	{
		if (args.Length < 3 || args[0] != "run") return 2;
		try
		{
			Type.GetType(args[1], true).GetMethod(args[2], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args[3..]);
			Console.WriteLine("[test] passed");
			return 0;
		}
		catch (TargetInvocationException e)
		{
			Console.WriteLine("[test] failed: " + e.InnerException);
			return 1;
		}
	}
}
