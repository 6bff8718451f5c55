// The start's part for the network: starts the game's API server stand-in in this process before
// the first scene (unless GAME_API_HOST already points the game at a server), and creates the
// network root objects of the UI scene.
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

	/// The managers the title and login look up: the HTTP layers, the cookie, the caches, the user's
	/// settings, the data handed between scenes and the login itself.
	public static void Build()
	{
		foreach (string name in new[] { "HTTP", "HTTPRequest2", "CookieManager", "LocalCacheManager", "TextureMemcacheManager", "UserSettings", "DataTransferManager", "LoginManager" })
			SceneBuilder.Add(name, name);
	}
}
