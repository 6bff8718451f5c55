// The start's part for the game's API server stand-in: starts it in this process before the first
// scene, unless GAME_API_HOST already points the game at a server.
using System;

static class GameServerStart
{
	public static GameServer.ApiServer Server;

	public static void Run()
	{
		if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(GameServer.ApiServer.HostSetting))) return;
		Server = GameServer.ApiServer.Start();
		Console.WriteLine("[host] API server stand-in at " + Server.Host);
	}
}
