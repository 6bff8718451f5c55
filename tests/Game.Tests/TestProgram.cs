using System;

// The engine stand-in is one per process, so tests that run it take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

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
