using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoopTests
{
	/// Shape of a packet's payload: engine values and lists beside short fields and their aliases.
	public class MovePacket
	{
		public Vector3 tp;
		public Quaternion rot;
		public float tm;
		public float time { get { return tm; } set { tm = value; } }
		public List<int> cids;
		public List<int> CharacterIds { get { return cids; } set { cids = value; } }
	}

	[Fact]
	public void PacketFieldsComeBackEqualWithEngineValuesAsTheirFieldsOnly()
	{
		var sent = new MovePacket { tp = new Vector3(1.5f, -2f, 3f), rot = Quaternion.Euler(10f, 80f, 0f), tm = 2.5f, cids = new List<int> { 4, 7 } };

		string json = JSONSerializer.Serialize(sent, typeof(MovePacket));
		var got = JSONSerializer.Deserialize<MovePacket>(json);

		Assert.Contains("\"tp\":{\"x\":1.5,\"y\":-2.0,\"z\":3.0}", json);
		Assert.DoesNotContain("normalized", json);
		Assert.DoesNotContain("eulerAngles", json);
		Assert.Equal(sent.tp, got.tp);
		Assert.Equal(sent.rot.x, got.rot.x);
		Assert.Equal(sent.rot.w, got.rot.w);
		Assert.Equal(2.5f, got.time);
		Assert.Equal(new[] { 4, 7 }, got.CharacterIds);
	}
}

/// Two game clients, each in a process of its own, against the co-op realtime stand-in and the
/// API stand-in of this process.
[Collection("engine")]
public class CoopTwoClientTests
{
	const string RoleSetting = "GAME_TEST_COOP_ROLE";

	static T Answer<T>(string api, params string[] fields) where T : BaseModel<T>, new()
	{
		T answer = null;
		HTTPRequest2.I.RequestAPI<T>(api, HTTP.MakePostParams2(fields), m => answer = m);
		StepUntil(() => answer != null, api);
		return answer;
	}

	static void StepUntil(Func<bool> done, string what, int seconds = 30)
	{
		var clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.Elapsed < TimeSpan.FromSeconds(seconds), "timed out waiting for " + what);
			Engine.Step();
			Thread.Sleep(5);
		}
	}

	/// One client: from the UI scene the owner creates the lobby, the guest finds it and applies;
	/// the lobby menu loads Battle, whose lobby state starts co-op. With a wolf on stage, the
	/// owner's wolf moves and the guest's follows from the packet at the owner's turn time; then
	/// both see the server go away.
	static void Client()
	{
		bool owner = Environment.GetEnvironmentVariable(RoleSetting) == "owner";
		Engine.Reset();
		Host.Register();
		Engine.LoadScene("UIScene");
		Answer<LoginModel>("/user/login");
		UserLobby lobby;
		if (owner)
			lobby = Answer<UserLobbyModel>("/coop/create", "questId", "1", "wf", "0").userLobby;
		else
		{
			UserLobbyListModel list = null;
			StepUntil(() => (list = Answer<UserLobbyListModel>("/coop/search/questId/1", "type", "1")).lobbies.Count > 0, "the owner's lobby");
			lobby = Answer<UserLobbyApplyModel>("/coop/apply", "targetUserId", list.lobbies[0].userId.ToString()).userLobby;
		}
		Assert.Equal(owner, lobby.isOwner);
		GUIManager.GetMenu<Menu_LobbySelect>().LoadCoopBattleScene(lobby);
		StepUntil(() => CoopManager.I != null && CoopManager.I.IsCoop, "the co-op INIT state");

		// A monster as its prefab carries it: the character, its operator, the co-op helper and the
		// network AI.
		var wolf = new GameObject("Wolf");
		StageObjectManager.I.AddStageObject(wolf.AddComponent<Wolf>());
		wolf.AddComponent<CharacterOperator>();
		wolf.AddComponent<Coop_Helper>();
		wolf.AddComponent<Logic_Character_NetworkAI>();

		bool faulted = false;
		ValnetixWebSocket.I.FaultDetected += (sender, e) => faulted = true;
		StepUntil(() => ValnetixWebSocket.I.IsConnected(), "the socket");
		BattleManager.I.UpdateNetworkMode();
		// Turn 1 on both sides, the owner's turn clock 10 s ahead: the guest replays the owner's
		// operation once its own clock reaches the turn time the packet carries.
		BattleManager.I.TakeNextTurn(owner ? 10f : 0f);
		float sentAt = -1f;
		ValnetixWebSocket.I.ReceivePacketAction += (type, id, json) =>
		{
			if (type == PACKET_TYPE.SYNC_TRANSFORM) sentAt = JSONSerializer.Deserialize<Coop_Model_SyncTransform>(json).time;
		};
		var moved = new Vector3(3f, 0f, -2f);
		if (owner)
		{
			StepUntil(() => CoopManager.I.ToId == "2", "the guest's Init");
			wolf.transform.position = moved;
			wolf.GetComponent<CharacterOperator>().ExecuteOperations(new SyncTransformOperation(wolf.transform));
		}
		else
		{
			StepUntil(() => wolf.transform.position == moved, "the owner's wolf move");
			Assert.True(sentAt >= 10f && BattleManager.I.TurnTime >= sentAt, "sent at " + sentAt + ", replayed at " + BattleManager.I.TurnTime);
		}
		Console.WriteLine("[coop] ready");
		StepUntil(() => faulted, "the fault", 120);
		Assert.NotEqual(System.Net.WebSockets.WebSocketState.Open, ValnetixWebSocket.I.CurrentConnectionStatus);
	}

	/// The game closes the socket itself at the battle's end and on leaving the lobby: that is no
	/// fault (a fault would turn the partner into an AI), and nothing is sent afterwards.
	static void ClosingIsNoFault()
	{
		using (var relay = new CoopServer.CoopRealtimeServer())
		{
			Engine.Build(() =>
			{
				SceneBuilder.Add("DataTransferManager", "DataTransferManager");
				SceneBuilder.Add("ValnetixWebSocket", "ValnetixWebSocket");
			});
			DataTransferManager.I.LobbyModel = new UserLobby { userId = 1, wsHost = relay.Url + "lobby/1" };
			bool faulted = false;
			ValnetixWebSocket.I.FaultDetected += (sender, e) => faulted = true;
			ValnetixWebSocket.I.Connect();
			StepUntil(() => ValnetixWebSocket.I.IsConnected(), "the socket");
			ValnetixWebSocket.I.Close();
			for (int i = 0; i < 30; i++) { Engine.Step(); Thread.Sleep(5); }
			Assert.False(faulted);
			Assert.Equal(-1, ValnetixWebSocket.I.Send(new Coop_Model_Init()));
		}
	}

	[Fact]
	public void ClosingTheSocketOnPurposeRaisesNoFault()
	{
		Isolated.Run(typeof(CoopTwoClientTests), nameof(ClosingIsNoFault));
	}

	static Process Start(string role, string apiHost, StringBuilder output, CountdownEvent ready)
	{
		var start = new ProcessStartInfo("dotnet", "exec \"" + typeof(CoopTwoClientTests).Assembly.Location + "\" run " + typeof(CoopTwoClientTests).FullName + " " + nameof(Client))
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.Environment[RoleSetting] = role;
		start.Environment[GameServer.ApiServer.HostSetting] = apiHost;
		// Each client is a device of its own, with saves of its own.
		start.Environment["GAME_DATA_DIR"] = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-" + role + "-" + Guid.NewGuid().ToString("N"));
		var process = new Process { StartInfo = start };
		DataReceivedEventHandler read = (sender, e) =>
		{
			if (e.Data == null) return;
			lock (output) output.AppendLine(e.Data);
			if (e.Data == "[coop] ready") ready.Signal();
		};
		process.OutputDataReceived += read;
		process.ErrorDataReceived += read;
		process.Start();
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
		return process;
	}

	/// The last lines a client printed, stack traces and logged exceptions left out.
	static string Tail(string role, StringBuilder output)
	{
		string[] lines = output.ToString().Split('\n').Where(l => !l.StartsWith(" ") && !l.Contains("[Exception]") && !l.Contains("Error") && !l.StartsWith("Response:")).ToArray();
		return role + ":\n" + string.Join("\n", lines.Skip(Math.Max(0, lines.Length - 25)));
	}

	/// The stand-ins run here; the settings that point at them are handed to the two clients and
	/// taken back from this process (other tests start games of their own meanwhile), save the
	/// relay's, which the API stand-in reads when it makes a lobby.
	[Fact]
	public void TheGuestJoinsTheOwnersRoomFollowsItsOperationsAndSeesTheServerGo()
	{
		string apiBefore = Environment.GetEnvironmentVariable(GameServer.ApiServer.HostSetting);
		string coopBefore = Environment.GetEnvironmentVariable("GAME_COOP_HOST");
		var relay = new CoopServer.CoopRealtimeServer();
		StringBuilder ownerOutput = new StringBuilder(), guestOutput = new StringBuilder();
		try
		{
			Environment.SetEnvironmentVariable("GAME_COOP_HOST", relay.Url);
			using (var api = GameServer.ApiServer.Start())
			using (var ready = new CountdownEvent(2))
			{
				Environment.SetEnvironmentVariable(GameServer.ApiServer.HostSetting, apiBefore);
				Process owner = Start("owner", api.Host, ownerOutput, ready), guest = Start("guest", api.Host, guestOutput, ready);
				var clock = Stopwatch.StartNew();
				while (!ready.Wait(100) && !owner.HasExited && !guest.HasExited && clock.Elapsed < TimeSpan.FromSeconds(120)) { }
				relay.Dispose();
				foreach (Process p in new[] { owner, guest })
				{
					if (!p.WaitForExit(60000)) { p.Kill(true); p.WaitForExit(); }
					if (System.IO.Directory.Exists(p.StartInfo.Environment["GAME_DATA_DIR"])) System.IO.Directory.Delete(p.StartInfo.Environment["GAME_DATA_DIR"], true);
				}
				Assert.True(owner.ExitCode == 0 && guest.ExitCode == 0, Tail("owner", ownerOutput) + "\n" + Tail("guest", guestOutput));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_COOP_HOST", coopBefore);
			relay.Dispose();
		}
	}
}
