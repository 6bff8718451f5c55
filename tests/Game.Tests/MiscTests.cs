using System;
using System.Diagnostics;
using System.Linq;
using Xunit;

public class MiscTests
{
	[DebugCommand("misc-add", description = "adds two numbers", aliases = new[] { "madd" })]
	static int Add(int a, int b) { return a + b; }

	/// The debug console's steps: find every command by its attribute, then run one by name or
	/// alias. Called in a process of its own (see TestProgram), as the test runner's own assemblies
	/// carry attributes that cannot be read.
	public static string RunDebugCommands()
	{
		DebugCommand.Initialize_DebugCommand();
		return string.Join("|", new object[] {
			string.Join(",", DebugCommand.GetCommands()),
			DebugCommand.RunCommand("misc-add", new[] { "2", "3" }),
			DebugCommand.RunCommand("madd", new[] { "3", "4" }),
			DebugCommand.RunCommand("no-such-command", new string[0]) ?? "null",
			DebugCommand.GetCommandString("misc-add").Replace("\n", "/").Replace("\t", ""),
		});
	}

	[Fact]
	public void DebugCommandIsFoundByItsAttributeAndRunByNameOrAlias()
	{
		var start = new ProcessStartInfo("dotnet", "exec \"" + typeof(MiscTests).Assembly.Location + "\" debug-commands")
		{
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		using (var process = Process.Start(start))
		{
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.Equal("misc-add|5|7|null|misc-add <a> <b>/adds two numbers/Alias: madd",
				output.Split('\n').Last(l => l.Length > 0).Trim());
		}
	}
}
