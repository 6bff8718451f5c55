using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// Runs a static test body in a process of its own (see TestProgram), as the game runs: the
/// engine, its scenes and singletons, and the server stand-ins are each one per process.
public static class Isolated
{
	/// Runs type.method (with the string arguments given) and fails with its output unless it
	/// passed. Returns the lines it printed.
	public static string[] Run(Type type, string method, int timeoutSeconds = 180, string apiHost = null, params string[] args)
	{
		var start = new ProcessStartInfo("dotnet", "exec \"" + type.Assembly.Location + "\" run " + type.FullName + " " + method + string.Concat(args.Select(a => " " + a)))
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		// Each body starts its own servers; a setting another test holds for its moment is not handed on.
		start.Environment.Remove("GAME_API_HOST");
		start.Environment.Remove("GAME_COOP_HOST");
		// Unless the body is a device of a server the test holds.
		if (apiHost != null) start.Environment["GAME_API_HOST"] = apiHost;
		// It keeps its saves on a device of its own: other runs on this machine write theirs meanwhile.
		string device = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		start.Environment["GAME_DATA_DIR"] = device;
		using (var process = Process.Start(start))
		{
			var error = process.StandardError.ReadToEndAsync();
			var output = process.StandardOutput.ReadToEndAsync();
			if (!process.WaitForExit(timeoutSeconds * 1000)) process.Kill(true);
			string text = output.Result + error.Result;
			if (Directory.Exists(device)) Directory.Delete(device, true);
			Assert.True(process.HasExited && process.ExitCode == 0, method + " did not pass:\n" + Tail(text));
			return text.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
		}
	}

	static string Tail(string text)
	{
		string[] lines = text.Split('\n');
		return string.Join("\n", lines.Skip(Math.Max(0, lines.Length - 60)));
	}
}
