// The start: `dotnet run --project host [frames]` runs the game from its first scene.
using System;

static class Program
{
	static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 1800;
		Host.Run(frames);
		return 0;
	}
}
