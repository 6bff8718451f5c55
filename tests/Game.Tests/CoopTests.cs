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

	static void Tap(EX2D_GUIController menu, string name) { UiTests.Tap(menu, name); }

	static EX2D_Button Shown(Component menu, string name)
	{
		return menu.GetComponentsInChildren<EX2D_Button>(true).FirstOrDefault(b => b.gameObject.activeInHierarchy && b.GetAliasNameOrObjectName() == name);
	}

	/// Where a shot aims to bank off a wall into the target: the target mirrored in a wall (the field's
	/// walls stand 8 from its centre, less the player's radius), the nearest whose path passes clear
	/// of the other characters.
	static Vector3 Banked(CharacterBase player, CharacterBase target)
	{
		Vector3 from = player.CacheTrans.position, at = target.CacheTrans.position;
		float wall = 8f - player.GetSphere().radius;
		Func<Vector3, Vector3, float> off = (aim, c) => { Vector3 way = aim - from; return (from + way * Mathf.Clamp01(Vector3.Dot(c - from, way) / way.sqrMagnitude) - c).magnitude; };
		return new[] { new Vector3(2 * wall - at.x, at.y, at.z), new Vector3(-2 * wall - at.x, at.y, at.z), new Vector3(at.x, at.y, 2 * wall - at.z), new Vector3(at.x, at.y, -2 * wall - at.z) }
			.OrderBy(aim => StageObjectManager.I.NonReserveCharacters.Any(c => c != player && off(aim, c.CacheTrans.position) < 1.5f)).ThenBy(aim => (aim - from).magnitude).First();
	}

	/// Answers the dialog shown with its yes (or OK) button.
	static void Yes()
	{
		StepUntil(() => Dialog.sInstance != null && Dialog.sInstance.CurrentState == EX2D_GUIController.State.Opened, "a dialog");
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(Dialog.sInstance, "ButtonYes"));
	}

	/// Waits for the dialog to ask the message (the title's question may stand open behind Home).
	static void Asks(Message.Common_msg message)
	{
		StepUntil(() => Dialog.sInstance.CurrentState == EX2D_GUIController.State.Opened
			&& UiTests.Plain(SceneBuilder.Get<TextMesh>(Dialog.sInstance, "Description").text) == UiTests.Plain(GameString.GetString(message)), "the dialog's " + message);
	}

	/// Answers the OK dialog shown.
	static void OK()
	{
		StepUntil(() => Dialog.sInstance != null && Dialog.sInstance.CurrentState == EX2D_GUIController.State.Opened && Dialog.sInstance.ButtonOK.gameObject.activeSelf, "an OK dialog");
		UiTests.Tap(Dialog.sInstance.ButtonOK);
	}

	/// One client, by the menus' taps: from Home's Coop button to the multi quest; the owner
	/// creates a lobby, the guest finds it and applies; each loads Battle, where the lobby menu
	/// opens; the battle runs to its end, both see the server go, and the result leads Home (the
	/// owner following the guest, as it offers).
	/// Or an invitation: the inviter and the invited user (who registers on its device) follow each
	/// other; the inviter's lobby with friends invites the invited user from its mutual followers and
	/// its battle starts; the invited user, whose Home shows the invitation, joins it from there;
	/// both come to the battle's first turn.
	static void Client()
	{
		string role = Environment.GetEnvironmentVariable(RoleSetting);
		Engine.Reset();
		Host.Register();
		Engine.LoadScene("UIScene");
		if (role == "invited") Answer<UserMyModel>("/user/create", "name", "Invitee");
		// A player past every lesson, logged in by the game's login, at Home.
		Answer<TutorialFlagModel>("/user/updatetutorialflag", "flag", ((1 << 12) - 1).ToString());
		ErrorCode? login = null;
		Singleton<LoginManager>.I.Login(e => login = e);
		StepUntil(() => login != null, "the login");
		// The inviter logs in first (the server's first user, 1), then the invited user registers (4) and
		// follows the inviter, waiting for the invitation; the inviter follows back once it is there.
		if (role == "inviter") Console.WriteLine("[coop] ready");
		if (role == "invited")
		{
			Answer<FollowModel>("/friend/follow", "id", "1");
			StepUntil(() => Answer<UserHomeModel>("/user/home").coopInvite != null, "the invitation", 180);
		}
		if (role == "inviter") StepUntil(() => !Answer<FollowModel>("/friend/follow", "id", "4").IsError() && Answer<FriendsModel>("/friend/mutuallist").friends.Count == 1, "the invited user", 120);
		Menu_Home home = GUIManager.GetMenu<Menu_Home>();
		Singleton<GUIBgManager>.I.Transition(GUIManager.GetMenu<Menu_Opening>(), home, () => {
			GUIManager.GetMenu<Menu_Model>().OpenPanel("None", false);
			GUIManager.GetMenu<Menu_Face>().OpenPanel("None", true);
		}, null, "bg_02", false, true);
		StepUntil(() => home.CurrentState == EX2D_GUIController.State.Opened, "Home");
		if (role == "invited") InvitedJoins(home); else ToLobby(home, role.Replace("fallen ", "").Replace("waiting ", ""));
		if (role == "waiting owner") WaitAlone();
		if (role.StartsWith("fallen")) { Fall(role == "fallen owner"); return; }
		ReadyInLobby();
		if (role == "invited" || role == "inviter" || role.StartsWith("near"))
		{
			Assert.Equal(4, StageObjectManager.I.Players.Count());
			return;
		}
		Play();
	}

	/// The owner alone in its lobby past a minute of the game's time: the lobby asks the server for itself (/coop/update) and keeps it;
	/// then the guest may come.
	static void WaitAlone()
	{
		StepUntil(() => Application.loadedLevelName == "Battle" && GUIManager.GetMenu<Menu_Lobby>()?.CurrentState == EX2D_GUIController.State.Opened, "the lobby menu");
		var lobbyMenu = GUIManager.GetMenu<Menu_Lobby>();
		bool asked = false;
		Application.RegisterLogCallback((text, stack, type) => asked |= text.Contains("api : /coop/update"));
		float opened = Time.time;
		StepUntil(() => asked && Time.time > opened + 62f, "the lobby's update", 120);
		Assert.NotNull(SceneBuilder.Get<UserLobby>(lobbyMenu, "m_UserLobby"));
		Console.WriteLine("[coop] waited");
	}

	/// Home's invitation: asked and confirmed, the lobby found by its key, its owner named.
	static void InvitedJoins(Menu_Home home)
	{
		Tap(home, "BattleInviteButton");
		Yes();
		OK();
	}

	/// From Home's Coop button to the multi quest's lobbies: the owner creates a lobby, the guest
	/// finds it and applies, the inviter creates one with friends and invites its mutual follower.
	/// The near owner creates a lobby by location (the permission asked, yes), the near guest finds it
	/// alone by the nearby search (the world's lists the other players' lobbies too) and applies.
	/// With the device's location off (unlocated) the nearby search and a lobby by location end in the
	/// game's refusal, and no lobby is made.
	static void ToLobby(Menu_Home home, string role)
	{
		bool owner = role == "owner";
		UiTests.Tap(SceneBuilder.Get<GameObject>(home, "m_ButtonCoop").GetComponent<EX2D_Button>());
		var select = GUIManager.GetMenu<Menu_LobbySelect>();
		// The creating dialog's buttons show only with the dialog, on no page without it.
		string[] creating = { "ButtonCreateLobbyFriend", "ButtonCreateLobbyLocation", "ButtonCreateLobbyNonLocation", "LobbyCreateDialogButtonClose" };
		Func<string[]> creatingShown = () => creating.Where(n => Shown(select, n) != null).ToArray();
		StepUntil(() => Shown(select, "ButtonMultiDungeon") != null, "the multi dungeons");
		Assert.Null(Shown(select, "ButtonCreateLobby")); // shown only on a quest's lobbies
		Assert.Empty(creatingShown());
		Tap(select, "ButtonMultiDungeon");
		for (int i = 0; i < 50; i++) Engine.Step();
		StepUntil(() => Shown(select, "ButtonQuest") != null, "the multi quests");
		Assert.Empty(creatingShown());
		Tap(select, "ButtonQuest");
		StepUntil(() => SceneBuilder.Get<object>(select, "m_CurrentSelectedQuest") != null && !SceneBuilder.Get<HashSet<string>>(select, "pressedButtonSet").Contains("ButtonQuest"), "the quest's lobbies");
		// A search's answer; one that finds no lobby says so in an OK dialog, which the player answers (the
		// title's question, left open behind Home, shows no OK).
		Action answered = () =>
		{
			StepUntil(() => !SceneBuilder.Get<HashSet<string>>(select, "pressedButtonSet").Overlaps(new[] { "ButtonQuest", "ButtonLobbySearchingWorld" }), "the search");
			if (Dialog.sInstance.CurrentState != EX2D_GUIController.State.Opening && Dialog.sInstance.CurrentState != EX2D_GUIController.State.Opened || !Dialog.sInstance.ButtonOK.gameObject.activeSelf) return;
			UiTests.Tap(Dialog.sInstance.ButtonOK);
			StepUntil(() => select.ControllerEnabled, "the lobbies again");
		};
		answered();
		Assert.Empty(creatingShown());
		if (role == "inviter")
		{
			Tap(select, "ButtonCreateLobby");
			Tap(select, "ButtonCreateLobbyFriend");
			StepUntil(() => SceneBuilder.Get<UserLobby>(select, "m_UserLobby") != null, "the lobby with friends");
			UiTests.Tap(SceneBuilder.Get<EX2D_Button>(select, "buttonInvitationMutualFollower"));
			var mutual = GUIManager.GetMenu<Menu_LobbyMutualFollowerList>();
			StepUntil(() => mutual.CurrentState == EX2D_GUIController.State.Opened && UiTests.Shown<ListItemFriend>(mutual).Length > 0, "the mutual followers");
			ListItemFriend invited = Assert.Single(UiTests.Shown<ListItemFriend>(mutual));
			Assert.Equal("Invitee", SceneBuilder.Get<TextMesh>(invited, "textFriendName").text);
			UiTests.Tap(SceneBuilder.Get<EX2D_Button>(invited, "buttonSelect"));
			Yes();
			OK();
		}
		else if (owner)
		{
			// Opened again after its close, the dialog grows to the full scale it first opened at.
			var dialog = SceneBuilder.Get<GameObject>(select, "m_LobbyCreatingDialog");
			Vector3 full = dialog.transform.localScale;
			Tap(select, "ButtonCreateLobby");
			Assert.Equal(creating, creatingShown());
			Tap(select, "LobbyCreateDialogButtonClose");
			StepUntil(() => creatingShown().Length == 0, "the creating dialog's close");
			Tap(select, "ButtonCreateLobby");
			StepUntil(() => dialog.GetComponent<iTween>() == null, "the creating dialog's opening");
			Assert.NotEqual(Vector3.zero, full);
			Assert.Equal(full, dialog.transform.localScale);
			Tap(select, "ButtonCreateLobbyNonLocation");
		}
		else if (role == "near owner")
		{
			Tap(select, "ButtonCreateLobby");
			Tap(select, "ButtonCreateLobbyLocation");
			Asks(Message.Common_msg.LOBBY_LOCATION_PERMISSION);
			Yes();
			StepUntil(() => Application.loadedLevelName == "Battle", "the lobby by location");
			Assert.True(DataTransferManager.I.LobbyModel.isNear);
			Console.WriteLine("[coop] ready");
		}
		else if (role == "near guest")
		{
			Func<EX2D_Button[]> lobbies = () => UiTests.Shown<EX2D_Button>(select).Where(b => b.name == "ButtonLobby").ToArray();
			Assert.Equal(3, lobbies().Length);
			var world = SceneBuilder.Get<UserLobbyListModel>(select, "m_UserLobbyList");
			Tap(select, "ButtonLobbySearchingNearing");
			Asks(Message.Common_msg.LOBBY_LOCATION_PERMISSION);
			Yes();
			StepUntil(() => SceneBuilder.Get<UserLobbyListModel>(select, "m_UserLobbyList") != world, "the nearby search");
			Assert.True(Assert.Single(lobbies()).transform.Find("IconNear").gameObject.activeSelf);
			Tap(select, "ButtonLobby");
			Yes();
		}
		else if (role == "unlocated")
		{
			foreach (string[] taps in new[] { new[] { "ButtonLobbySearchingNearing" }, new[] { "ButtonCreateLobby", "ButtonCreateLobbyLocation" } })
			{
				foreach (string tap in taps) Tap(select, tap);
				Asks(Message.Common_msg.LOBBY_LOCATION_PERMISSION);
				Yes();
				Asks(Message.Common_msg.GET_LOCATION_DATA_FAILED);
				UiTests.Tap(Dialog.sInstance.ButtonNo);
			}
			for (int i = 0; i < 30; i++) Engine.Step();
			Assert.Null(SceneBuilder.Get<UserLobby>(select, "m_UserLobby"));
			Assert.Empty(UiTests.faults);
		}
		else
		{
			StepUntil(() => { if (Shown(select, "ButtonLobby") != null) return true; Tap(select, "ButtonLobbySearchingWorld"); answered(); return false; }, "the owner's lobby");
			Tap(select, "ButtonLobby");
			Yes();
		}
	}

	/// In Battle's lobby menu each picks its first two characters (MAIN and SUB) once the partner
	/// is there and is ready; the battle comes to its first turn, its parameters, once loaded, set up.
	static void ReadyInLobby(Action<ParameterIndex> setUp = null)
	{
		StepUntil(() => Application.loadedLevelName == "Battle" && GUIManager.GetMenu<Menu_Lobby>() != null && GUIManager.GetMenu<Menu_Lobby>().CurrentState == EX2D_GUIController.State.Opened, "the lobby menu");
		// The emote balloons are watched from here on (the partner's may come on the battle's first turn).
		new GameObject("balloons").AddComponent<BalloonWatch>();
		// Each picks its first two characters (MAIN and SUB) once the partner is there, and is ready.
		var lobbyMenu = GUIManager.GetMenu<Menu_Lobby>();
		StepUntil(() => !string.IsNullOrEmpty(ValnetixWebSocket.I.toId) && SceneBuilder.Get<List<CharaModel>>(lobbyMenu, "m_GuestCharaModels")?.Count > 0, "the partner");
		var window = (LobbyRegularSelectWindow)typeof(Menu_Lobby).GetProperty("playerRegularSelectWindow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(lobbyMenu);
		foreach (PrefabLocator slot in SceneBuilder.Get<PrefabLocator[]>(window, "_characterSelectButtonLocators").Take(2))
			UiTests.Tap(SceneBuilder.Get<EX2D_Button>(slot.GetInstance<LobbyCharacterSelectButton>(), "selectButton"));
		Tap(lobbyMenu, "ButtonReady");
		var confirm = GUIManager.GetMenu<Menu_ActionDialog>();
		StepUntil(() => confirm.CurrentState == EX2D_GUIController.State.Opened, "the ready confirmation");
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(confirm, "forwardButton"));
		StepUntil(() => CoopManager.I.MySelected, "the ready pick");
		Assert.Equal(new List<int> { 0, 1 }, CoopManager.I.MySelectedIndexes);
		StepUntil(() => { if (setUp != null && DataTransferManager.I.ParameterIndex != null) { setUp(DataTransferManager.I.ParameterIndex); setUp = null; } return BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN; }, "the battle's first turn", 60);
	}

	/// The emote balloons, watched at each frame's end (and by a test at once after a tap): the text
	/// of each one that comes to show over the player's own place or the partner's, and whether its
	/// sound plays on a sound channel.
	class BalloonWatch : MonoBehaviour
	{
		public readonly List<string> Own = new List<string>(), Partner = new List<string>();
		EmotionBalloon[] showing = new EmotionBalloon[0];

		public void LateUpdate()
		{
			EmotionBalloon[] now = FindObjectsOfType<EmotionBalloon>().Where(b => b.IsShowing).ToArray();
			bool sounds = SceneBuilder.Get<List<AudioSource>>(Sounds.I, "m_SEPlayerList").Any(s => s.isPlaying && s.clip.name == Sounds.I.BattleSE.Emote);
			foreach (EmotionBalloon balloon in now.Except(showing))
				(SceneBuilder.Get<EmotionBalloonPositionHelper>(balloon, "helper") == GUIManager.GetMenu<Menu_FaceInGame>().partnerBalloonHelper ? Partner : Own)
					.Add(SceneBuilder.Get<TextMesh>(balloon, "text").text.Trim() + (sounds ? "" : " (silent)"));
			showing = now;
		}
	}

	/// Runs its action at each frame's end.
	class FrameEnd : MonoBehaviour
	{
		public Action Each;
		void LateUpdate() { Each(); }
	}

	/// On the partner's first turn, where the emote panel shows itself, the player picks two emotes
	/// (the owner the panel's first two, the guest the next two), opening the panel again by its
	/// toggle between them, and at once sends the second again.
	static void Emote(Menu_EmoteSelect panel, int first, BalloonWatch balloons)
	{
		Tap(panel, "EmoteButton" + first);
		balloons.LateUpdate();
		Assert.False(panel.IsShowing);
		for (int i = 0; i < 30; i++) Engine.Step();
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(panel, "openCloseButton"));
		Assert.True(panel.IsShowing);
		Tap(panel, "EmoteButton" + (first + 1));
		balloons.LateUpdate();
		Engine.Step();
		Tap(panel, "EmoteButton" + (first + 1));
		balloons.LateUpdate();
	}

	/// The battle played to its end on both clients, the server gone, the result leading Home, where
	/// the owner follows the guest as the result offered and the guest does not follow the owner.
	/// The first two phases' defeats fill the co-op points; the All Sling's start button then shows on
	/// the turn's client, whose press (its message, as a touch) begins it on both; each drags its
	/// players' sling skills at the slime, which they hurt, and it ends for both as turns go on.
	/// On the partner's first turn each sends emotes, shown with their sound on both screens.
	static void Play()
	{
		int first = Environment.GetEnvironmentVariable(RoleSetting).EndsWith("owner") ? 0 : 2;
		var panel = GUIManager.GetMenu<Menu_EmoteSelect>();
		var balloons = UnityEngine.Object.FindObjectOfType<BalloonWatch>();
		// Each shoots each phase's slime on its own players' turns and sees the partner's shots hit it,
		// until the last slime falls; it banks its shots off a wall until one rebounds into the slime, and
		// at each players' turn's end prints the slime's HP, where the player stands with its combo and
		// the co-op points.
		CharacterBase slime = BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).First();
		AllSlingSkillManager allSling = AllSlingSkillManager.I;
		Assert.False(AllSlingUI.I.UpperUI.gameObject.activeInHierarchy, "the All Sling's timer shows before it begins");
		int allSlingHp = 0;
		bool begun = false, hurt = false, ended = false;
		// The party is the four picks, in the players' ids; the slime's turn is no client's own.
		Assert.Equal(4, StageObjectManager.I.Players.Count());
		Assert.False(CoopManager.I.IsControllablePlayer(slime.Id));
		int hp = slime.Status.HP, turnEnded = 0;
		bool partnerHit = false, myTurn = false, rebounded = false, bankHit = false;
		foreach (Player mine in StageObjectManager.I.Players.Where(p => CoopManager.I.IsControllablePlayer(p.Id)))
			mine.Operator.OperationsExecuting += (sender, e) => {
				foreach (Operation operation in e.Operations)
				{
					rebounded |= operation is PlayerStartRunningReboundOperation;
					bankHit |= rebounded && (operation as PlayerStartAttackOperation)?.MainTarget == slime;
				}
			};
		// The turn's end is seen at its frame's end (a shot steps frames within the test's own check).
		new GameObject("turns").AddComponent<FrameEnd>().Each = () => {
			if (BattleManager.I.State.CurrentStateNo != BATTLE_STATE.TURN_END || turnEnded == BattleManager.I.TurnNo || !(BattleManager.I.CurrentCharacter is Player)) return;
			var player = BattleManager.I.CurrentPlayer;
			turnEnded = BattleManager.I.TurnNo;
			Console.WriteLine("[coop] turn " + turnEnded + " ends: slime " + BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).Sum(c => c.Status.HP)
				+ ", " + player.Id + " at " + player.CacheTrans.position.ToString("F2") + " combo " + player.ComboCounter.ComboCount + " points " + allSling.HostCoopPoints + "/" + allSling.GuestCoopPoints);
		};
		StepUntil(() => {
			var player = BattleManager.I.CurrentPlayer;
			bool turnMain = BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN;
			if (slime.IsDead && BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).Any())
				hp = (slime = BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).First()).Status.HP;
			partnerHit |= turnMain && !CoopManager.I.IsMyTurn() && slime.Status.HP < hp;
			hp = slime.Status.HP;
			if (panel.IsShowing && balloons.Own.Count == 0) Emote(panel, first, balloons);
			// The All Sling: begun on either client, each drags its own players' sling skills at the slime until it ends.
			if (!begun && allSling.IsUsing) { begun = true; allSlingHp = hp; Assert.True(AllSlingUI.I.UpperUI.gameObject.activeInHierarchy); }
			hurt |= begun && hp < allSlingHp;
			ended |= begun && AllSlingUI.I.LowerUI.gameObject.activeSelf;
			if (begun && !ended && hp > 0)
				foreach (Player mine in StageObjectManager.I.NonReservePlayers.Where(p => CoopManager.I.IsControllablePlayer(p.Id) && p.State.Current == Logic_Character_State.STATE.ALL_SLING_SKILL))
					BattleTests.Shoot(mine, slime);
			// With the bar full the turn's client waits for the start button, shown, and presses it.
			AllSlingStartButton start = AllSlingUI.I.LowerUI.StartButton;
			if (!begun && allSling.CoopPoints >= 100 && turnMain && player != null && CoopManager.I.IsControllablePlayer(player.Id))
			{
				if (start.gameObject.activeInHierarchy && start.collider.enabled) start.SendMessage("OnGUIClick");
			}
			else if (turnMain && player != null && hp > 0 && CoopManager.I.IsControllablePlayer(player.Id) && player.State.Current == Logic_Character_State.STATE.ATTACK_HOLD)
			{
				rebounded = false;
				BattleTests.Shoot(player, bankHit ? slime.CacheTrans.position : Banked(player, slime));
				myTurn = true;
			}
			return BattleManager.I.State.CurrentStateNo == BATTLE_STATE.BATTLE_END;
		}, "the battle's end", 180);
		Assert.True(myTurn, "no turn of its own was taken");
		Assert.True(bankHit, "no shot rebounded into the slime");
		Assert.True(partnerHit, "the partner's shot was not seen");
		Assert.True(begun, "the All Sling did not begin");
		Assert.True(hurt, "the All Sling did not hurt the slime");
		Assert.True(ended, "the All Sling did not end");
		// Each emote shows in the player's own balloon, the one sent again too; the partner's two (its
		// second sent once) in the partner's balloon; each balloon with its sound.
		Func<int, string> text = n => Singleton<PlayerEmoteHandler>.I.GetEmoteMessage(n + 12);
		StepUntil(() => balloons.Partner.Count >= 2, "the partner's emotes", 10);
		Assert.Equal(new[] { text(first), text(first + 1), text(first + 1) }, balloons.Own);
		Assert.Equal(new[] { text(2 - first), text(3 - first) }, balloons.Partner);
		bool faulted = false;
		ValnetixWebSocket.I.FaultDetected += (sender, e) => faulted = true;
		Console.WriteLine("[coop] ready");
		// Then both see the server go away.
		StepUntil(() => faulted, "the fault", 120);
		Assert.NotEqual(System.Net.WebSockets.WebSocketState.Open, ValnetixWebSocket.I.CurrentConnectionStatus);
		// The result's OK button offers to follow the partner: the owner's yes follows it (and says so),
		// the guest's no does not; both leave for Home.
		var result = GUIManager.GetMenu<Menu_ResultInGame>(false);
		StepUntil(() => SceneBuilder.Get<bool>(result, "isFinishResultAnim"), "the result", 60);
		UiTests.Tap(SceneBuilder.Get<GameObject>(result, "button").GetComponent<EX2D_Button>());
		bool follows = Environment.GetEnvironmentVariable(RoleSetting) == "owner";
		var offer = GUIManager.GetMenu<Menu_ActionDialog>(false);
		StepUntil(() => offer.CurrentState == EX2D_GUIController.State.Opened, "the offer to follow");
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(offer, follows ? "forwardButton" : "backButton"));
		StepUntil(() => !follows || offer.CurrentState == EX2D_GUIController.State.Opened && !SceneBuilder.Get<EX2D_Button>(offer, "backButton").gameObject.activeSelf, "the follow's word");
		if (follows) UiTests.Tap(SceneBuilder.Get<EX2D_Button>(offer, "forwardButton"));
		StepUntil(() => Application.loadedLevelName == "UIScene" && GUIManager.GetMenu<Menu_Home>(false)?.CurrentState == EX2D_GUIController.State.Opened, "Home", 60);
		Assert.Equal(follows ? 1 : 0, Answer<FriendsModel>("/friend/list").friends.Count);
	}

	/// A slime whose every blow fells a player (its parameters as the battle reads them) fells the
	/// party; the owner's continue's Yes pays a gem and the party comes back on both clients, the
	/// guest having waited in its dialog.
	static void Fall(bool owner)
	{
		ReadyInLobby(index => { index.MonsterList[0].MaxHP = 100000; index.MonsterList[0].AttackPowers = new[] { 5000, 5000, 5000 }; });
		CharacterBase slime = BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).First();
		StepUntil(() => {
			var player = BattleManager.I.CurrentPlayer;
			if (BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN && player != null && CoopManager.I.IsControllablePlayer(player.Id) && player.State.Current == Logic_Character_State.STATE.ATTACK_HOLD)
				BattleTests.Shoot(player, slime.CacheTrans.position);
			return BattleManager.I.State.CurrentStateNo == BATTLE_STATE.BATTLE_END;
		}, "the party's fall", 240);
		if (owner)
		{
			var dialog = GUIManager.GetMenu<Menu_ContinueDialog>(false);
			StepUntil(() => dialog.CurrentState == EX2D_GUIController.State.Opened, "the continue dialog");
			UiTests.Tap(SceneBuilder.Get<EX2D_Button>(dialog, "m_ButtonYes"));
		}
		else
		{
			var waiting = GUIManager.GetMenu<Menu_MultiContinueDialog>(false);
			StepUntil(() => waiting.CurrentState == EX2D_GUIController.State.Opened, "the waiting dialog");
		}
		StepUntil(() => BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, "the battle again", 60);
		Assert.True(CoopManager.I.IsCoop);
		Assert.All(BattleManager.I.StageObjectManager.NonReservePlayers, p => Assert.Equal(p.Status.MaxHP, p.Status.HP));
		if (owner) Assert.Equal(49, LocalCacheManager.I.MyExt.GetClone().myExt.gold);
		else Assert.NotEqual(EX2D_GUIController.State.Opened, GUIManager.GetMenu<Menu_MultiContinueDialog>(false).CurrentState);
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

	/// A player whose device's location is off, at the multi quest's lobbies.
	static void Unlocated() { ToLobby(UiTests.FromTheTitle(), "unlocated"); }

	[Fact]
	public void WithTheLocationOffALobbyByLocationAndTheNearbySearchAreRefused() { Isolated.Run(typeof(CoopTwoClientTests), nameof(Unlocated)); }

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
		// The near owner's device and the near guest's stand about half a kilometre apart.
		if (role.StartsWith("near")) start.Environment["GAME_LOCATION"] = role == "near owner" ? "35.6812,139.7671" : "35.6850,139.7700";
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

	/// Two clients of one server, the second started once the first says it is ready where asked;
	/// each must end well.
	static void Clients(string first, string second, bool secondOnReady, Action<string> setUp = null)
	{
		string apiBefore = Environment.GetEnvironmentVariable(GameServer.ApiServer.HostSetting);
		string coopBefore = Environment.GetEnvironmentVariable("GAME_COOP_HOST");
		StringBuilder firstOutput = new StringBuilder(), secondOutput = new StringBuilder();
		try
		{
			using (var relay = new CoopServer.CoopRealtimeServer())
			{
				Environment.SetEnvironmentVariable("GAME_COOP_HOST", relay.Url);
				using (var api = GameServer.ApiServer.Start())
				using (var ready = new CountdownEvent(1))
				{
					Environment.SetEnvironmentVariable(GameServer.ApiServer.HostSetting, apiBefore);
					setUp?.Invoke(api.Host);
					Process one = Start(first, api.Host, firstOutput, ready);
					if (secondOnReady) ready.Wait(TimeSpan.FromSeconds(120));
					Process two = Start(second, api.Host, secondOutput, new CountdownEvent(1));
					foreach (Process p in new[] { one, two })
					{
						if (!p.WaitForExit(300000)) { p.Kill(true); p.WaitForExit(); }
						if (System.IO.Directory.Exists(p.StartInfo.Environment["GAME_DATA_DIR"])) System.IO.Directory.Delete(p.StartInfo.Environment["GAME_DATA_DIR"], true);
					}
					Assert.True(one.ExitCode == 0 && two.ExitCode == 0, Tail(first, firstOutput) + "\n" + Tail(second, secondOutput));
				}
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_COOP_HOST", coopBefore);
		}
	}

	/// The invitation, between two clients of one server, the invited one started once the inviter
	/// has registered: the invited user joins the inviter's lobby and both come to its battle.
	[Fact]
	public void AnInvitedMutualFollowerJoinsTheLobbysBattleFromHome() { Clients("inviter", "invited", true); }

	/// A lobby by location, the near guest started once it is made: the nearby search finds it alone,
	/// leaving out two other players' lobbies of the quest (one without a place, one by location far
	/// away), and both come to its battle's first turn.
	[Fact]
	public void ALobbyByLocationIsFoundByANearbySearchAndPlayed() { Clients("near owner", "near guest", true, OtherLobbies); }

	/// Two other players' lobbies of the multi quest, each made on a device of its own.
	static void OtherLobbies(string apiHost)
	{
		foreach (string place in new[] { "", "&lat=34.7025&lon=135.4959&near=1" })
			using (var device = new System.Net.Http.HttpClient())
			{
				device.PostAsync("http://" + apiHost + "/ajax/user/create", null).Result.EnsureSuccessStatusCode();
				device.PostAsync("http://" + apiHost + "/ajax/coop/create", new System.Net.Http.StringContent("questId=1" + place, Encoding.UTF8, "application/x-www-form-urlencoded")).Result.EnsureSuccessStatusCode();
			}
	}

	/// A fallen party: the owner's continue revives it on both clients, the guest waiting in its dialog.
	[Fact]
	public void AFallenPartysContinueOnOneClientRevivesItOnBoth() { Clients("fallen owner", "fallen guest", false); }

	/// The stand-ins run here; the settings that point at them are handed to the two clients and
	/// taken back from this process (other tests start games of their own meanwhile), save the
	/// relay's, which the API stand-in reads when it makes a lobby.
	[Fact]
	public void TheGuestJoinsTheOwnersRoomFollowsItsOperationsAndSeesTheServerGo() { OwnerAndGuest("owner"); }

	/// A lobby whose owner waited alone past a minute, the guest started then: both pick and its battle is won to its result.
	[Fact]
	public void ALobbyWaitedOnPastAMinuteStillStartsItsBattle() { OwnerAndGuest("waiting owner"); }

	static bool Waited(StringBuilder output) { lock (output) return output.ToString().Contains("[coop] waited"); }

	static void OwnerAndGuest(string ownerRole)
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
				Process owner = Start(ownerRole, api.Host, ownerOutput, ready);
				var clock = Stopwatch.StartNew();
				while (ownerRole == "waiting owner" && !owner.HasExited && clock.Elapsed < TimeSpan.FromSeconds(180) && !Waited(ownerOutput)) Thread.Sleep(100);
				Process guest = Start("guest", api.Host, guestOutput, ready);
				while (!ready.Wait(100) && !owner.HasExited && !guest.HasExited && clock.Elapsed < TimeSpan.FromSeconds(300)) { }
				relay.Dispose();
				foreach (Process p in new[] { owner, guest })
				{
					if (!p.WaitForExit(60000)) { p.Kill(true); p.WaitForExit(); }
					if (System.IO.Directory.Exists(p.StartInfo.Environment["GAME_DATA_DIR"])) System.IO.Directory.Delete(p.StartInfo.Environment["GAME_DATA_DIR"], true);
				}
				Assert.True(owner.ExitCode == 0 && guest.ExitCode == 0, Tail("owner", ownerOutput) + "\n" + Tail("guest", guestOutput));
				// Each players' turn ends the same on both screens, and each operation a shot runs goes as a packet.
				Func<StringBuilder, string> turns = output => string.Join("\n", output.ToString().Split('\n').Where(l => l.StartsWith("[coop] turn")));
				Assert.Contains("ends:", turns(ownerOutput));
				Assert.Equal(turns(ownerOutput), turns(guestOutput));
				Assert.DoesNotContain("NOT defined", ownerOutput.ToString() + guestOutput);
				// The ready confirmation's close pops no other screen.
				Assert.DoesNotContain("Pop controller is not equal!!! Menu_ActionDialog", ownerOutput.ToString() + guestOutput);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_COOP_HOST", coopBefore);
			relay.Dispose();
		}
	}
}
