// The start: `dotnet run --project host [Battle] [frames]` runs the game from its first scene, or
// from a quest's battle.
using System;

static class Program
{
	static int Main(string[] args)
	{
		bool battle = args.Length > 0 && args[0] == "Battle";
		int skip = battle ? 1 : 0;
		int frames = args.Length > skip ? int.Parse(args[skip]) : 1800;
		// A battle waits on its players' turns, so it runs its whole frame budget.
		Host.Run(frames, battle ? frames : 30, battle ? "Battle" : Host.FirstScene);
		return 0;
	}
}
