// The start's part for co-op: starts the co-op realtime server stand-in in this process (unless
// GAME_COOP_HOST already names a server), and points the API stand-in's lobbies at it.
using System;

static class CoopServerStart
{
	public const string HostSetting = "GAME_COOP_HOST";
	public static CoopServer.CoopRealtimeServer Server;

	public static void Run()
	{
		if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(HostSetting))) return;
		Server = new CoopServer.CoopRealtimeServer();
		Environment.SetEnvironmentVariable(HostSetting, Server.Url);
		Console.WriteLine("[host] co-op realtime stand-in at " + Server.Url);
	}
}
