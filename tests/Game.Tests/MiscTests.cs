using System;
using Xunit;

public class MiscTests
{
	[DebugCommand("misc-add", description = "adds two numbers", aliases = new[] { "madd" })]
	static int Add(int a, int b) { return a + b; }

	/// The debug console's steps: find every command by its attribute, then run one by name or
	/// alias. Run in a process of its own, as the test runner's own assemblies carry attributes
	/// that cannot be read.
	static void RunDebugCommands()
	{
		DebugCommand.Initialize_DebugCommand();
		Assert.Contains("misc-add", DebugCommand.GetCommands());
		Assert.Equal(5, DebugCommand.RunCommand("misc-add", new[] { "2", "3" }));
		Assert.Equal(7, DebugCommand.RunCommand("madd", new[] { "3", "4" }));
		Assert.Null(DebugCommand.RunCommand("no-such-command", new string[0]));
		Assert.Equal("misc-add <a> <b>/adds two numbers/Alias: madd", DebugCommand.GetCommandString("misc-add").Replace("\n", "/").Replace("\t", ""));
	}

	[Fact]
	public void DebugCommandIsFoundByItsAttributeAndRunByNameOrAlias()
	{
		Isolated.Run(typeof(MiscTests), nameof(RunDebugCommands));
	}
}
