using System;

/// The test assembly's start, for checks that must run in a process of their own.
public static class TestProgram
{
	public static int Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "debug-commands")
		{
			Console.WriteLine(MiscTests.RunDebugCommands());
		}
		return 0;
	}
}
