// Stand-in for the game's API server (not rebuilt): a plain HTTP listener on 127.0.0.1 that
// answers the routes the game sends under "/ajax" from the request and the registered users kept in
// memory (UserState; a new device's registration adds one, the session cookie picks one). Point the
// game at it with the GAME_API_HOST setting (its Host value).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public sealed class ApiServer : IDisposable
	{
		public const string HostSetting = "GAME_API_HOST";
		const string Cookie = "slingshotpt";

		readonly HttpListener listener = new HttpListener();
		readonly List<UserState> users = new List<UserState>();
		public int Port { get; private set; }
		public string Host { get { return "127.0.0.1:" + Port; } }
		public Action<string> Log = Console.WriteLine;

		/// Starts on a free loopback port and sets GAME_API_HOST for this process.
		public static ApiServer Start()
		{
			var server = new ApiServer();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			server.Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			server.listener.Prefixes.Add("http://127.0.0.1:" + server.Port + "/");
			server.listener.Start();
			new Thread(server.Serve) { IsBackground = true, Name = "GameServer" }.Start();
			Environment.SetEnvironmentVariable(HostSetting, server.Host);
			return server;
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); } catch (Exception) { return; }
				try { Answer(context); } catch (Exception e) { Log("[GameServer] " + e.Message); context.Response.StatusCode = 500; context.Response.Close(); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			var fields = new Dictionary<string, string>();
			foreach (string key in request.QueryString.AllKeys) if (key != null) fields[key] = request.QueryString[key];
			if (request.HasEntityBody)
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
					foreach (string pair in reader.ReadToEnd().Split('&'))
					{
						string[] kv = pair.Split(new[] { '=' }, 2);
						if (kv[0].Length > 0) fields[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
					}
			string path = request.Url.AbsolutePath;
			// Outside the API the host serves the game's art (images, bundles): the project holds
			// none, so each file is blank.
			if (!path.StartsWith("/ajax")) { context.Response.Close(); return; }
			path = path.Substring(5);
			string session = request.Headers["Cookie"] ?? "";
			JsonObject answer;
			UserState user;
			lock (users)
			{
				user = users.FirstOrDefault(u => session.Contains(Cookie + "=" + u.Token));
				if (user == null && path == "/user/create") user = new UserState(users);
				// A login with a cookie of no user (a session of an earlier run) is the first user's.
				if (user == null && path == "/user/login") user = users.FirstOrDefault() ?? new UserState(users);
				// A device logs in by the mail and password a user set for the account transfer (whatever its cookie).
				if (path == "/register/authslingshot") user = users.FirstOrDefault(u => u.Transfers(fields));
				if (user != null)
					answer = user.Handle(path, fields);
				else if (path == "/user/assetlist") // asked before the device registers
					answer = new JsonObject { ["downloadAssetList"] = new JsonArray() };
				else if (path == "/register/authslingshot")
					answer = UserState.Error(UserState.REGISTER_SLINGSHOT_ACCOUNT_LOGIN_DIFFERENT_EMAIL_OR_PASSWORD_MSG, "The mail or password is wrong.");
				else
					answer = UserState.Error(UserState.ERR_FRIEND_NOT_EXIST_USER, "Not registered.");
				answer["serverTime"] = UserState.Now;
			}
			Log("[GameServer] " + path + (answer.ContainsKey("error") ? " -> error " + answer["error"].ToJsonString() : " -> ok"));
			context.Response.ContentType = "application/json";
			if (path == "/user/create" || path == "/user/login" || (path == "/register/authslingshot" && user != null)) context.Response.AddHeader("Set-Cookie", Cookie + "=" + user.Token + "; path=/");
			byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString());
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
