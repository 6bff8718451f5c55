// The start: `dotnet run --project host [Battle|ModelViewer|StageEditor] [frames]` runs the game
// from its first scene, or from a quest's battle, or opens a developer tool.
using System;

static class Program
{
	static int Main(string[] args)
	{
		bool battle = args.Length > 0 && args[0] == "Battle";
		string tool = args.Length > 0 && (args[0] == "ModelViewer" || args[0] == "StageEditor") ? args[0] : null;
		int skip = battle || tool != null ? 1 : 0;
		int frames = args.Length > skip ? int.Parse(args[skip]) : 1800;
		// A battle waits on its players' turns, so it runs its whole frame budget.
		Host.Run(frames, battle ? frames : 30, battle ? "Battle" : tool ?? Host.FirstScene);
		return 0;
	}
}
