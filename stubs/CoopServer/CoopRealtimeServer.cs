// Stand-in for the game's co-op realtime server (not rebuilt): a web socket relay on 127.0.0.1.
// A client connects to ws://127.0.0.1:<port>/<room>; each text message it sends is passed on, as
// it is, to the other clients of the same room.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace CoopServer
{
	public class CoopRealtimeServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, List<WebSocket>> rooms = new Dictionary<string, List<WebSocket>>();

		public int Port { get; private set; }

		/// <summary>Base address of the rooms, e.g. ws://127.0.0.1:5123/</summary>
		public string Url { get { return "ws://127.0.0.1:" + Port + "/"; } }

		public CoopRealtimeServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			listener.Start();
			Task.Run(AcceptLoop);
		}

		async Task AcceptLoop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				if (!context.Request.IsWebSocketRequest)
				{
					context.Response.StatusCode = 400;
					context.Response.Close();
					continue;
				}
				var ws = (await context.AcceptWebSocketAsync(null)).WebSocket;
				string room = context.Request.Url.AbsolutePath;
				lock (rooms)
				{
					if (!rooms.ContainsKey(room)) rooms[room] = new List<WebSocket>();
					rooms[room].Add(ws);
				}
				_ = Task.Run(() => Relay(room, ws));
			}
		}

		async Task Relay(string room, WebSocket ws)
		{
			var buffer = new byte[64 * 1024];
			try
			{
				while (ws.State == WebSocketState.Open)
				{
					var result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (result.MessageType == WebSocketMessageType.Close) break;
					List<WebSocket> others;
					lock (rooms) others = rooms[room].FindAll(o => o != ws);
					foreach (var other in others)
					{
						lock (other)
						{
							other.SendAsync(new ArraySegment<byte>(buffer, 0, result.Count), result.MessageType, result.EndOfMessage, CancellationToken.None).Wait();
						}
					}
				}
			}
			catch (Exception) { }
			lock (rooms) rooms[room].Remove(ws);
			ws.Dispose();
		}

		/// <summary>Stops the server: every client's socket goes away.</summary>
		public void Dispose()
		{
			lock (rooms)
			{
				foreach (var list in rooms.Values)
					foreach (var ws in list) ws.Abort();
				rooms.Clear();
			}
			listener.Stop();
		}
	}
}
