// The start: `dotnet run --project host [Battle|NewDevice|ModelViewer|StageEditor] [frames]` runs
// the game from its first scene (on a new device: unregistered, from the title's start), or from a
// quest's battle, or opens a developer tool.
using System;

static class Program
{
	static int Main(string[] args)
	{
		bool battle = args.Length > 0 && args[0] == "Battle";
		string tool = args.Length > 0 && (args[0] == "ModelViewer" || args[0] == "StageEditor") ? args[0] : null;
		GameServerStart.NewDevice = args.Length > 0 && args[0] == "NewDevice";
		int skip = battle || tool != null || GameServerStart.NewDevice ? 1 : 0;
		int frames = args.Length > skip ? int.Parse(args[skip]) : 1800;
		// A battle waits on its players' turns, so it runs its whole frame budget.
		Host.Run(frames, battle ? frames : 30, battle ? "Battle" : tool ?? Host.FirstScene);
		return 0;
	}
}
