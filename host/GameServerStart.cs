// The start's part for the network: starts the game's API server stand-in in this process before
// the first scene (unless GAME_API_HOST already points the game at a server), and creates the
// network root objects of the UI scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

public static class GameServerStart
{
	public static GameServer.ApiServer Server;

	public static void Run()
	{
		if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(GameServer.ApiServer.HostSetting))) return;
		Server = GameServer.ApiServer.Start();
		Console.WriteLine("[host] API server stand-in at " + Server.Host);
	}

	/// The managers the title and login look up: the HTTP layers, the cookie, the caches, the user's
	/// settings and the login itself.
	public static void Build()
	{
		foreach (string name in new[] { "HTTP", "HTTPRequest2", "CookieManager", "LocalCacheManager", "TextureMemcacheManager", "UserSettings", "LoginManager" })
			SceneBuilder.Add(name, name);
		Registered();
	}

	/// A new device: the player registers through the game, from the title's start.
	public static bool NewDevice;

	/// The player has played on this device before: the game keeps the session cookie the server
	/// set when the device registered. A device that holds none is registered once, as that first
	/// session did (unless it is a new device).
	static void Registered()
	{
		if (CookieManager.HasCookie() || NewDevice) return;
		string host = Environment.GetEnvironmentVariable(GameServer.ApiServer.HostSetting);
		using (var client = new HttpClient())
		{
			HttpResponseMessage answer = client.PostAsync("http://" + host + "/ajax/user/create",
				new FormUrlEncodedContent(new Dictionary<string, string> { { "name", "Player" } })).Result;
			CookieManager.SetCookie(answer.Headers.GetValues("Set-Cookie").First());
		}
		Console.WriteLine("[host] the device registers with the API server once; the game keeps its session cookie");
	}
}
