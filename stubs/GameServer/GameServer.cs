// Stand-in for the game's API server (not rebuilt): a plain HTTP listener on 127.0.0.1 that
// answers the routes the game sends under "/ajax" from the request and the registered users kept in
// memory (UserState; a new device's registration adds one, the session cookie picks one). Point the
// game at it with the GAME_API_HOST setting (its Host value).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
		/// The registered users, the first user first (a test sets what one holds).
		public IReadOnlyList<UserState> Users { get { return users; } }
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
				// Each answer closes its connection: the listener drops a kept-alive one after 15 s idle,
				// and a request sent on it just then failed ("Broken pipe").
				context.Response.KeepAlive = false;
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
			// none, so each file is blank, an image a blank image.
			if (!path.StartsWith("/ajax"))
			{
				if (path.EndsWith(".png") || path.EndsWith(".jpg")) { context.Response.ContentType = "image/png"; context.Response.OutputStream.Write(BlankImage, 0, BlankImage.Length); }
				context.Response.Close();
				return;
			}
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
				if (path == "/register/authslingshot" || path == "/register/authgoogle") user = users.FirstOrDefault(u => u.Transfers(fields));
				if (user != null)
					answer = user.Handle(path, fields);
				else if (path == "/user/assetlist") // asked before the device registers
					answer = new JsonObject { ["downloadAssetList"] = new JsonArray() };
				else if (path == "/register/authslingshot")
					answer = UserState.Error(UserState.REGISTER_SLINGSHOT_ACCOUNT_LOGIN_DIFFERENT_EMAIL_OR_PASSWORD_MSG, "The mail or password is wrong.");
				else if (path == "/register/authgoogle")
					answer = UserState.Error(UserState.REGISTER_GOOGLE_ACCOUNT_LOGIN_NOT_REGISTERED_GOOGLE_ACCOUNT_MSG, "The Google account is not registered.");
				else
					answer = UserState.Error(UserState.ERR_FRIEND_NOT_EXIST_USER, "Not registered.");
				answer["serverTime"] = UserState.Now;
			}
			Log("[GameServer] " + path + (answer.ContainsKey("error") ? " -> error " + answer["error"].ToJsonString() : " -> ok"));
			context.Response.ContentType = "application/json";
			if (path == "/user/create" || path == "/user/login" || ((path == "/register/authslingshot" || path == "/register/authgoogle") && user != null)) context.Response.AddHeader("Set-Cookie", Cookie + "=" + user.Token + "; path=/");
			byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString());
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		/// A white image, 512 pixels square, as a PNG file (8-bit grey, each row unfiltered).
		static readonly byte[] BlankImage = Png(512, 512);

		static byte[] Png(int width, int height)
		{
			var rows = new byte[(width + 1) * height];
			for (int i = 0; i < rows.Length; i++) rows[i] = i % (width + 1) == 0 ? (byte)0 : (byte)255;
			var deflated = new MemoryStream();
			using (var z = new ZLibStream(deflated, CompressionLevel.Optimal, true)) z.Write(rows, 0, rows.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", deflated.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// A PNG chunk: its data's length, its type and data, and their CRC-32.
		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			png.Write(BigEndian(data.Length));
			png.Write(typed);
			png.Write(BigEndian((int)~crc));
		}

		static byte[] BigEndian(int value) { return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }; }

		public void Dispose()
		{
			listener.Close();
		}
	}
}
