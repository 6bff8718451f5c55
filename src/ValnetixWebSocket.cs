using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The co-op realtime client: one web socket to the room the lobby names (UserLobby.wsHost, with
/// the user's token). Packets go out as JSON; packets that arrive are handed to
/// ReceivePacketAction on the main thread, in the order they came. A socket that closes without
/// Close being called raises FaultDetected.
/// </summary>
public class ValnetixWebSocket : Singleton<ValnetixWebSocket>
{
	public event Action<PACKET_TYPE, int, string> ReceivePacketAction;
	public event EventHandler FaultDetected;

	/// <summary>User id that sent packets are addressed to.</summary>
	public string toId;

	ClientWebSocket m_Socket;
	CancellationTokenSource m_Cancel;
	readonly ConcurrentQueue<string> m_Received = new ConcurrentQueue<string>();
	volatile bool m_Faulted;
	bool m_Closing;
	int m_SequenceNo;
	readonly List<string> m_Inspection = new List<string>();

	protected override void Initialize()
	{
	}

	public WebSocketState CurrentConnectionStatus
	{
		get { return m_Socket == null ? WebSocketState.None : m_Socket.State; }
	}

	public bool IsConnected()
	{
		return CurrentConnectionStatus == WebSocketState.Open;
	}

	/// <summary>
	/// Opens the socket to the lobby's realtime host; the call returns at once and IsConnected
	/// turns true when the socket is open.
	/// </summary>
	public void Connect()
	{
		var lobby = Singleton<DataTransferManager>.I.LobbyModel;
		Close();
		m_Closing = false;
		m_Faulted = false;
		m_Socket = new ClientWebSocket();
		m_Cancel = new CancellationTokenSource();
		var uri = new Uri(lobby.wsHost + "?token=" + Uri.EscapeDataString(lobby.MyToken ?? lobby.userId.ToString()));
		Task.Run(() => Run(m_Socket, uri, m_Cancel.Token));
	}

	async Task Run(ClientWebSocket socket, Uri uri, CancellationToken cancel)
	{
		try
		{
			await socket.ConnectAsync(uri, cancel);
			var buffer = new byte[64 * 1024];
			var message = new StringBuilder();
			while (socket.State == WebSocketState.Open)
			{
				var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), cancel);
				if (result.MessageType == WebSocketMessageType.Close)
				{
					break;
				}
				message.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
				if (result.EndOfMessage)
				{
					m_Received.Enqueue(message.ToString());
					message.Clear();
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning("ValnetixWebSocket: " + e.Message);
		}
		if (!cancel.IsCancellationRequested)
		{
			m_Faulted = true;
		}
	}

	/// <summary>
	/// Stamps the packet (sender, addressee, sequence number) and sends it; returns its sequence
	/// number, or -1 when the socket is not open.
	/// </summary>
	public int Send(Coop_Model_Base model)
	{
		if (!IsConnected())
		{
			return -1;
		}
		model.sequence_no = ++m_SequenceNo;
		model.from_user_id = Singleton<CoopManager>.I != null ? Singleton<CoopManager>.I.FromId : null;
		model.to_user_id = toId;
		string json = model.Serialize(model.GetType());
		m_Inspection.Add("s" + model.sequence_no + ":" + (int)model.packet_type);
		var bytes = Encoding.UTF8.GetBytes(json);
		lock (m_Socket)
		{
			m_Socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
		}
		return model.sequence_no;
	}

	public void Close()
	{
		if (m_Socket == null)
		{
			return;
		}
		m_Closing = true;
		m_Cancel.Cancel();
		m_Socket.Abort();
		m_Socket.Dispose();
		m_Socket = null;
	}

	/// <summary>
	/// Treats the link as broken: FaultDetected is raised for everyone listening.
	/// </summary>
	public void DetectFault()
	{
		if (FaultDetected != null)
		{
			FaultDetected(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Kinds and sequence numbers of the packets sent and received this battle, for the server's
	/// check of the co-op result.
	/// </summary>
	public string GeneratePacketInspection()
	{
		return string.Join(",", m_Inspection.ToArray());
	}

	void Update()
	{
		string json;
		while (m_Received.TryDequeue(out json))
		{
			var header = JObject.Parse(json);
			var type = (PACKET_TYPE)(int)header["c"];
			int id = header["id"] != null ? (int)header["id"] : -1;
			m_Inspection.Add("r" + (header["s"] != null ? (int)header["s"] : 0) + ":" + (int)type);
			if (ReceivePacketAction != null)
			{
				ReceivePacketAction(type, id, json);
			}
		}
		if (m_Faulted && !m_Closing)
		{
			m_Faulted = false;
			DetectFault();
		}
	}
}
