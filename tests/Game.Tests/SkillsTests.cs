using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// Skills in a battle, each picked up the game's way: from the skills of the party's equipment (as
/// the server's deck names them) through the skill classes, their attributes and the battle's
/// player setup and sling skill state.
public class SkillsTests
{
	static T Make<T>(params object[] fields) where T : new()
	{
		var o = new T();
		for (int i = 0; i + 1 < fields.Length; i += 2) SceneBuilder.Set(o, (string)fields[i], fields[i + 1]);
		return o;
	}

	static SkillModel Skill(string classname, SkillType type, float rate)
	{
		return new SkillModel { classname = classname, skillType = (int)type, rate = rate, name = classname, description = "The skill " + classname + "." };
	}

	/// A party member as the deck names it: a blade, head and body, each with its skills.
	static CharaModel Member(SkillModel[] weapon, SkillModel[] head = null, SkillModel[] body = null)
	{
		return new CharaModel { name = "P", avatar = new AvatarModel { face = "m1" },
			weapon = new WeaponModel { model = "w_b_0001", atk = 100, skills = weapon.ToList(), haveSling = weapon.Any(w => w.skillType == (int)SkillType.Sling) },
			head = new HeadModel { model = "h_0001_%s", hp = 300, skills = (head ?? new SkillModel[0]).ToList() },
			body = new BodyModel { model = "b_0001_%s", def = 50, skills = (body ?? new SkillModel[0]).ToList() } };
	}

	/// A battle of the party against a slime two units ahead of the first member, set up by the
	/// battle's own player and enemy setup from the stage data; returns once the phase starts.
	static BattleManager StartBattle(params CharaModel[] party)
	{
		GameServer.ApiServer.Start(); // the UI scene registers the device with it unless a session is kept
		Engine.Reset();
		Host.Register();
		Engine.LoadScene("UIScene");
		Engine.Step();
		// The bundled player data: no combo bonus for any weapon.
		var bundled = (PlayerParameter)Resources.Load("Data/Character/Player/Player", typeof(PlayerParameter));
		bundled.BladeComboDamageUpRate = bundled.HammerComboDamageUpRate = bundled.LanceComboDamageUpRate = bundled.RodComboDamageUpRate = bundled.GloveComboDamageUpRate = new[] { 0f };
		Engine.LoadScene("Battle");
		var battle = BattleManager.I;
		for (int i = 0; i < 100 && battle.State.CurrentStateNo == BATTLE_STATE.SET_UP; i++) Engine.Step();

		var slime = ScriptableObject.CreateInstance<SlimeParameter>();
		slime.CharaType = CHARA_TYPE.SLIME;
		slime.Level = 1;
		slime.MaxHP = 100000;
		slime.Defense = 100;
		slime.AttackPowers = new[] { 10 };
		var phase = ScriptableObject.CreateInstance<PhaseParameter>();
		phase.MonsterList = new List<Character> { new Character { Monster = CHARA_TYPE.SLIME, Position = new Vector3(0f, 0f, 2f), Rotation = 180 } };
		phase.PlayerLocation = party.Select((c, i) => new LocationParameter { Position = new Vector3(i * 3f, 0f, 0f) }).ToArray();
		battle.ParameterIndex = ScriptableObject.CreateInstance<ParameterIndex>();
		battle.ParameterIndex.MonsterList = new List<MonsterParameter> { slime };
		battle.ParameterIndex.PhaseList = new List<PhaseParameter> { phase };
		var resources = Resources.Load("resource/CharacterResourceList");
		SceneBuilder.Set(resources, "resources", new[] { Make<CharacterResource>("m_Id", (int)CHARA_TYPE.SLIME, "prefabPath", CharacterParameter.GetPrefabPath(CHARA_TYPE.SLIME), "name", "SLIME") });
		battle.BattleData = Make<BattleData>("Phases", new List<PhaseData> { Make<PhaseData>("m_MainMonster", phase.MainMonster, "m_MonsterLevel", 1) });
		battle.SetOffsetResist(new int[0], new int[0]);
		// The party's parameters as the parameter setup makes them from the deck.
		battle.PlayerParamList = party.Select((c, i) => c.ToPlayerParameter(i)).ToList();
		// The models the loads would bring: a skinned mesh each.
		Placeholder.Assets(() =>
		{
			foreach (var p in battle.PlayerParamList)
				foreach (string path in new[] { p.BodyPath, p.HeadPath, p.WeaponParam.Name })
				{
					var mesh = ((GameObject)Resources.Load(path)).AddComponent<SkinnedMeshRenderer>();
					mesh.sharedMesh = new Mesh();
					mesh.sharedMaterials = new Material[0];
				}
		});
		battle.ChangeState(BATTLE_STATE.SET_UP_PLAYER);
		for (int i = 0; i < 20 && battle.State.CurrentStateNo != BATTLE_STATE.PHASE_START; i++) Engine.Step();
		Assert.Equal(BATTLE_STATE.PHASE_START, battle.State.CurrentStateNo);
		return battle;
	}

	/// Passive skills: the player setup applies each equipment's passive skill once every player
	/// stands; a skill with the party attribute raises the whole party, any other its owner alone.
	static void PassiveSkillsApply()
	{
		var battle = StartBattle(
			Member(new[] { Skill("AtkDefPassiveSkill", SkillType.Passive, 20) }, new[] { Skill("FireResistancePassiveSkill", SkillType.Passive, 30) }),
			Member(new[] { Skill("AttackBuffPartyPassiveSkill", SkillType.Passive, 10) }));
		var players = battle.StageObjectManager.Players.OrderBy(p => p.Id).ToArray();

		// The first member's own skills: attack and defence (its status attribute), fire resistance.
		Assert.Equal(1.3f, players[0].Status.AttackMultiplier, 3);
		Assert.Equal(1.2f, players[0].Status.DefenseMultiplier, 3);
		Assert.Equal(30, players[0].AttackResistPatam.GetResistance(AttackAttributes.Fire));
		// The second member's party skill reaches both members; the first member's skills stay its own.
		Assert.Equal(1.1f, players[1].Status.AttackMultiplier, 3);
		Assert.Equal(1f, players[1].Status.DefenseMultiplier, 3);
		Assert.Equal(0, players[1].AttackResistPatam.GetResistance(AttackAttributes.Fire));
	}

	[Fact]
	public void PassiveSkillsApplyToTheirOwnerOrWithThePartyAttributeToTheParty()
	{
		Isolated.Run(typeof(SkillsTests), nameof(PassiveSkillsApply));
	}

	/// A quest battle as the quest menu starts it (the party is the server's deck: two characters on
	/// the field, one in reserve), up to its first player's turn; returns that player.
	static Player FirstTurn()
	{
		Host.Start("Battle");
		UiTests.Until(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN
			&& BattleManager.I.CurrentPlayer?.State.Current == Logic_Character_State.STATE.ATTACK_HOLD, 60);
		return Assert.IsType<Player>(BattleManager.I.CurrentPlayer);
	}

	/// A sling skill: on the leader's turn, its gauge empty, the face's skill button opens the skill
	/// selection with the sling skill button shut and the want of points told, and its cancel
	/// closes it; its gauge full, the sling skill button puts it in sling skill mode with its
	/// weapon's fire blast; a touch on it dragged away from the slime and let go throws the blast,
	/// which lands by the slime and burns it, its sound (from the skills' sound bundle) played and
	/// ended; the skill's end spends the gauge.
	static void SlingSkillHits()
	{
		Player player = FirstTurn();
		var sounds = new GameObject("sounds").AddComponent<BattleTests.SoundWatch>();
		var slime = BattleManager.I.StageObjectManager.NonPlayers.Single();
		var face = GUIManager.GetMenu<Menu_FaceInGame>(false);
		var select = GUIManager.GetMenu<Menu_SkillSelect>(false);
		EX2D_Button skillButton = UiTests.Button(face, "SkillButton0");
		UiTests.Tap(skillButton);
		Assert.False(SceneBuilder.Get<EX2D_Button>(select, "slingSkillButton").collider.enabled);
		TextMesh notEnough = SceneBuilder.Get<TextMesh>(select, "notenoughSling");
		Assert.True(notEnough.renderer.enabled);
		Assert.Equal(GameString.GetStringInGame("SKILL_NOT_ENOUGH_SP"), notEnough.text);
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(select, "cancelButton"));
		Assert.Equal(Logic_Character_State.STATE.ATTACK_HOLD, player.State.Current);
		UiTests.Until(() => !select.gameObject.activeSelf, 5);

		player.Operator.ExecuteOperations(new PlayerAddSkillPointsOperation { SkillPoints = Logic_Player_Status.MAX_SKILL_POINT });
		UiTests.Tap(skillButton);
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(select, "slingSkillButton"));
		Assert.Equal(Logic_Character_State.STATE.SLING_HOLD, player.State.Current);
		Assert.IsType<SlingSkill_FireBlast>(player.GetComponent<SlingSkillBase>());
		// A glove fights with the left hand, so the skill leaves it where it is (a right-handed weapon
		// would go to the left hand's null).
		Assert.Same(player.CharacterGenerator.RightWeaponNull, player.WeaponControl.Weapon.transform.parent);

		BattleTests.Shoot(player, slime);
		UiTests.Until(() => slime.IsDead, 10);
		// Its first burn, the weapon's attack 100 times the skill's rate 10 less half the slime's
		// defence of 50, is more than the slime's 800 HP.
		Assert.Equal(0, slime.Status.HP);
		UiTests.Until(() => player.State.Current != Logic_Character_State.STATE.SLING_HOLD, 20);
		Assert.Equal(0, player.Status.SkillPoint);
		Assert.Contains(Singleton<Sounds>.I.SkillSE.Skill_Dragon, sounds.Started);
		Assert.Contains(Singleton<Sounds>.I.SkillSE.Skill_Dragon, sounds.Ended);
	}

	[Fact]
	public void SlingSkillOfTheWeaponHitsAndDamagesAnEnemy()
	{
		Isolated.Run(typeof(SkillsTests), nameof(SlingSkillHits));
	}

	/// A transformable weapon (the second character's glove, its requirement half the gauge), in the
	/// holy dragon's quest picked in the quest menu, the holder's shots at the newest monster and the
	/// leader's away from them (so the dragon lives on and summons): the glove's hits fill the
	/// holder's gauge; with it at the requirement, its shot starts with the close-up (the stage's
	/// camera clears to black) in which the glove plays its transformation, then runs on, at its own
	/// rarity's combo rate; its turn ends transformed. The summons fell the party (its hits fill five
	/// points a shot, so the quest never lasts to a full gauge), and the continue revives it with full
	/// gauges: at the holder's turn, the face's skill button and the skill select's sling skill button
	/// put it in sling skill mode with the glove's own skill, whose shot spends the gauge, and at that
	/// turn's end, its gauge below the requirement, it turns back.
	static void WeaponTransforms()
	{
		UiTests.Tap(BattleTests.ToPartyConfirmation(UiTests.AtHome(), "Holy dragon"), "ButtonQuestStart");
		UiTests.Until(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		UnityEngine.Random.seed = 1; // the dragon's choices, repeatable
		var holder = (Player)BattleManager.I.StageObjectManager.Players.Single(p => p.name == "Player1");
		Animator weapon = SceneBuilder.Get<Animator>(holder.GetComponentInChildren<WeaponTransAnimator>(), "m_Animator");
		Camera camera = BattleManager.I.BattleCamera.camera;
		System.Func<bool> holdersTurn = () => BattleManager.I.CurrentPlayer == holder && holder.State.Current == Logic_Character_State.STATE.ATTACK_HOLD;
		System.Func<CharacterBase> newest = () => BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).Last();
		System.Func<bool> shots = () => {
			CharacterBase player = BattleManager.I.CurrentPlayer;
			if (BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN && player?.State.Current == Logic_Character_State.STATE.ATTACK_HOLD)
				BattleTests.Shoot(player, player == holder ? newest().CacheTrans.position : player.CacheTrans.position + Vector3.back);
			return false;
		};
		BattleTests.Play(() => holdersTurn() && holder.Status.SkillPoint >= Logic_Player_Status.MAX_SKILL_POINT / 2 || shots());
		Assert.True(holdersTurn());
		Assert.False(holder.WeaponTrans.IsTransed);
		UiTests.Until(() => { BattleTests.Shoot(holder, newest()); return !holdersTurn(); }, 10);
		Assert.True(holder.WeaponTrans.IsTransed);
		Assert.True(weapon.GetCurrentAnimatorStateInfo(0).IsName("Trans"));
		Assert.Equal(CameraClearFlags.Color, camera.clearFlags);
		UiTests.Until(() => camera.clearFlags == CameraClearFlags.Depth, 5);
		Assert.True(weapon.GetCurrentAnimatorStateInfo(0).IsName("TransLoop"));
		Assert.Same(BattleMasterDataCache.equipTypeParam.comboRates.GetRateData(WeaponParameter.TYPE.GLOVE, RARITY_TYPE.B), holder.Parameter.WeaponComboRate);

		UiTests.Until(() => BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_SETUP, 30);
		Assert.True(holder.WeaponTrans.IsTransed);
		BattleTests.Play(shots);
		var dialog = GUIManager.GetMenu<Menu_ContinueDialog>(false);
		UiTests.Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 30);
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(dialog, "m_ButtonYes"));
		UiTests.Until(() => BattleManager.I.State.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 30);
		BattleTests.Play(() => BattleManager.I.CurrentPlayer == holder || shots());
		UiTests.Until(holdersTurn, 30);
		Assert.Equal(Logic_Player_Status.MAX_SKILL_POINT, holder.Status.SkillPoint);
		var face = GUIManager.GetMenu<Menu_FaceInGame>(false);
		UiTests.Tap(UiTests.Button(face, "SkillButton" + System.Array.FindIndex(face.StatusRings, r => r.Player == holder)));
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(GUIManager.GetMenu<Menu_SkillSelect>(false), "slingSkillButton"));
		Assert.Equal(Logic_Character_State.STATE.SLING_HOLD, holder.State.Current);
		Assert.IsType<SlingSkill_Glove>(holder.GetComponent<SlingSkillBase>());
		CharacterBase target = newest();
		int hp = target.Status.HP;
		BattleTests.Shoot(holder, target);
		UiTests.Until(() => holder.State.Current != Logic_Character_State.STATE.SLING_HOLD, 20);
		Assert.Equal(0, holder.Status.SkillPoint);
		UiTests.Until(() => !holder.WeaponTrans.IsTransed, 30);
		Assert.True(target.Status.HP < hp, "the glove's bullets did not hurt the monster they reached");
		Assert.Same(holder, BattleManager.I.CurrentPlayer);
		Assert.True(weapon.GetCurrentAnimatorStateInfo(0).IsName("Untrans"));
		Assert.Same(BattleMasterDataCache.equipTypeParam.comboRates.GetRateData(WeaponParameter.TYPE.GLOVE, RARITY_TYPE.C), holder.Parameter.WeaponComboRate);
	}

	[Fact]
	public void ATransformableWeaponTransformsAtItsGaugesRequirement()
	{
		Assert.DoesNotContain(Isolated.Run(typeof(SkillsTests), nameof(WeaponTransforms), 600), line => line.Contains("NullReferenceException"));
	}

	/// In the quest's battle, the named player at its turn, its gauge full, enters its sling skill through the face's and the
	/// skill select's buttons; returns it, the slime it aims at and the slime's HP.
	static (Player, CharacterBase, int) SlingSkillTurn(string name)
	{
		var player = (Player)BattleManager.I.StageObjectManager.Players.Single(p => p.name == name);
		BattleTests.Play(() => BattleManager.I.CurrentPlayer == player && player.State.Current == Logic_Character_State.STATE.ATTACK_HOLD);
		CharacterBase slime = BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).First();
		int hp = slime.Status.HP;
		player.Operator.ExecuteOperations(new PlayerAddSkillPointsOperation { SkillPoints = Logic_Player_Status.MAX_SKILL_POINT });
		var face = GUIManager.GetMenu<Menu_FaceInGame>(false);
		UiTests.Tap(UiTests.Button(face, "SkillButton" + System.Array.FindIndex(face.StatusRings, r => r.Player == player)));
		UiTests.Tap(SceneBuilder.Get<EX2D_Button>(GUIManager.GetMenu<Menu_SkillSelect>(false), "slingSkillButton"));
		Assert.Equal(Logic_Character_State.STATE.SLING_HOLD, player.State.Current);
		return (player, slime, hp);
	}

	/// The gacha's weapons carry the sling skills in turn: the ten draws' first (a hammer's rage, whose bundle holds the
	/// effects and parameter its class reads, the parameter's numbers those its fields start with: its five bullets' last ends
	/// its turn) worn by the leader, the second (swords its effect counts as its children, each flown as a bullet) by the
	/// second character, as the equipment menu puts them on; in the quest picked in the quest menu, each at its turn, its
	/// gauge full, enters its sling skill through the face's and the skill select's buttons, hits the slime and ends its turn.
	static void DrawnSlingSkillsHit()
	{
		Menu_Home home = UiTests.AtHome();
		GachaGetModel drawn = null;
		Singleton<HTTPRequest2>.I.RequestAPI<GachaGetModel>("/gacha/get", HTTP.MakePostParams2("sId", "2"), m => drawn = m);
		UiTests.Until(() => drawn != null);
		for (int chara = 1; chara <= 2; chara++)
		{
			CharaModels worn = null;
			Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/changeequipment", HTTP.MakePostParams2("charaId", chara.ToString(), "equipmentId", drawn.equipments[chara - 1].id.ToString(), "position", "1"), m => worn = m);
			UiTests.Until(() => worn != null);
		}
		UiTests.Tap(BattleTests.ToPartyConfirmation(home), "ButtonQuestStart");
		UiTests.Until(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		foreach (string name in new[] { "Player0", "Player1" })
		{
			var (player, slime, hp) = SlingSkillTurn(name);
			Assert.Equal(drawn.equipments[name == "Player0" ? 0 : 1].skills[0].classname, player.GetComponent<SlingSkillBase>().GetType().Name);
			BattleTests.Shoot(player, slime);
			UiTests.Until(() => player.State.Current != Logic_Character_State.STATE.SLING_HOLD, 20);
			Assert.NotEqual(Logic_Character_State.STATE.SLING_HOLD, player.State.Current);
			Assert.True(slime.Status.HP < hp, name + "'s sling skill did not hit the slime");
		}
	}

	[Fact]
	public void SlingSkillsOfDrawnWeaponsHitAndEndTheirTurns()
	{
		Assert.DoesNotContain(Isolated.Run(typeof(SkillsTests), nameof(DrawnSlingSkillsHit), 300), line => line.Contains("Exception"));
	}

	/// The fire and thunder skills, of two attributes, which the gacha's weapons carry after thirty others: the gacha
	/// lesson's free ten draws, the gifts' gems paying ten draws and their retry and two single draws, the 31st worn by
	/// the leader, the 32nd (V1) by the second character. In the quest picked in the quest menu, each at its turn, its
	/// gauge full, enters its sling skill through the face's and the skill select's buttons and hits the slime: the
	/// leader's shot held past the sword's time, the second's let go at once (its bullet reaches the slime as its
	/// flight ends), then held at its next turn (a charged shot strikes with both of the skill's attributes).
	static void FireAndThunderHit()
	{
		Menu_Home home = UiTests.AtHome();
		System.Func<string, string[], string> ask = (route, fields) => { string answer = null; Singleton<HTTPRequest2>.I.RequestAPI<GachaGetModel>(route, HTTP.MakePostParams2(fields),
			m => answer = route != "/gacha/get" ? "" : m.retryToken ?? string.Join(",", m.equipments.Select(e => e.id))); UiTests.Until(() => answer != null); return answer; };
		ask("/user/updatetutorialflag", new[] { "flag", "8" }); // at the gacha lesson
		ask("/gacha/get", new[] { "sId", "2" });
		ask("/present/accept", new[] { "ids", "p1,p3" });
		ask("/gacha/get", new[] { "sId", "2", "rt", ask("/gacha/get", new[] { "sId", "2" }) });
		for (int chara = 1; chara <= 2; chara++)
			ask("/chara/changeequipment", new[] { "charaId", chara.ToString(), "equipmentId", ask("/gacha/get", new[] { "sId", "1" }), "position", "1" });
		UiTests.Tap(BattleTests.ToPartyConfirmation(home), "ButtonQuestStart");
		UiTests.Until(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		foreach (var (name, held) in new[] { ("Player0", 40), ("Player1", 3), ("Player1", 40) })
		{
			var (player, slime, hp) = SlingSkillTurn(name);
			Assert.Equal(name == "Player0" ? "SlingSkill_FireAndThunder" : "SlingSkill_FireAndThunderV1", player.GetComponent<SlingSkillBase>().GetType().Name);
			Camera camera = BattleManager.I.BattleCamera.camera;
			Vector3 from = player.CacheTrans.position, back = from + (from - slime.CacheTrans.position).normalized * 2f;
			for (int frame = 0; frame <= held; frame++)
			{
				Input.touches = new[] { new Touch { position = camera.WorldToScreenPoint(frame == 0 ? from : back) } };
				Engine.Step();
			}
			Input.touches = new Touch[0];
			UiTests.Until(() => player.State.Current != Logic_Character_State.STATE.SLING_HOLD && slime.Status.HP < hp, 20);
			Assert.NotEqual(Logic_Character_State.STATE.SLING_HOLD, player.State.Current);
			Assert.True(slime.Status.HP < hp, name + "'s sling skill held " + held + " frames did not hit the slime");
		}
	}

	[Fact]
	public void FireAndThunderSkillsHitQuickAndCharged()
	{
		Assert.DoesNotContain(Isolated.Run(typeof(SkillsTests), nameof(FireAndThunderHit), 300), line => line.Contains("Exception"));
	}

	/// A link skill: the second character's body carries a circle link skill (its parameters in the
	/// skill's bundle); when the leader's shot runs into it, the circle goes off around it and
	/// reaches the slime.
	static void LinkSkillTriggers()
	{
		Player leader = FirstTurn();
		var ally = BattleManager.I.StageObjectManager.Players.Single(p => p != leader && p.gameObject.activeInHierarchy);
		var slime = BattleManager.I.StageObjectManager.NonPlayers.Single();
		Assert.Null(leader.GetComponent<LinkSkillBase>());
		Assert.IsType<CircleLinkSkill>(ally.GetComponent<LinkSkillBase>());

		BattleTests.Shoot(leader, ally);
		UiTests.Until(() => slime.Status.HP < 800, 10);
		// The skill's power 300, which as a link (not a physical) attack the slime's defence does not
		// lower, doubled by the leader's combo multiplier (1 + the first combo rate, 1).
		Assert.Equal(800 - 600, slime.Status.HP);
	}

	/// A link skill of another kind: the second character wears the user's spare body of the spread link skill (its
	/// parameters in its bundle), as the equipment menu puts it on; in the quest picked in the quest menu, the leader's
	/// shot runs into it, and its bullets fly out and reach the slime. The leader wears the spare SS body, whose circle link
	/// skill (of its own id, its parameters in the circle's bundle) goes off when the second character's shot runs into it.
	static void SpreadLinkSkillTriggers()
	{
		Menu_Home home = UiTests.AtHome();
		EquipmentModel[] bodies = UiTests.OnServer<EquipmentsModel>("/equipment/list").equipments.Where(e => e.skills.Any(k => k.classname == "SpreadLinkSkill") || e.rarity == 50).ToArray();
		foreach (EquipmentModel body in bodies)
		{
			CharaModels worn = null;
			Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/changeequipment", HTTP.MakePostParams2("charaId", body.rarity == 50 ? "1" : "2", "equipmentId", body.id.ToString(), "position", "3"), m => worn = m);
			UiTests.Until(() => worn != null);
		}
		UiTests.Tap(BattleTests.ToPartyConfirmation(home), "ButtonQuestStart");
		UiTests.Until(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		var leader = (Player)BattleManager.I.StageObjectManager.Players.Single(p => p.name == "Player0");
		var ally = BattleManager.I.StageObjectManager.Players.Single(p => p.name == "Player1");
		BattleTests.Play(() => BattleManager.I.CurrentPlayer == leader && leader.State.Current == Logic_Character_State.STATE.ATTACK_HOLD);
		Assert.IsType<SpreadLinkSkill>(ally.GetComponent<LinkSkillBase>());
		CharacterBase slime = BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).First();
		int hp = slime.Status.HP;
		BattleTests.Shoot(leader, ally);
		UiTests.Until(() => slime.Status.HP < hp, 20);
		Assert.True(slime.Status.HP < hp, "the spread link skill's bullets did not reach the slime");

		BattleTests.Play(() => BattleManager.I.CurrentPlayer == ally && ally.State.Current == Logic_Character_State.STATE.ATTACK_HOLD);
		Assert.IsType<CircleLinkSkill>(leader.GetComponent<LinkSkillBase>());
		slime = BattleManager.I.GetCharacters(GetCharactersPlayerType.Any, GetCharactersTeamType.Enemy, GetCharactersLifeState.Alive).First();
		hp = slime.Status.HP;
		BattleTests.Shoot(ally, leader);
		UiTests.Until(() => slime.Status.HP < hp, 20);
		Assert.True(slime.Status.HP < hp, "the SS body's circle link skill did not reach the slime");
	}

	[Fact]
	public void ASpreadLinkSkillOfASpareBodyFiresWhenItsWearerIsRunInto()
	{
		Isolated.Run(typeof(SkillsTests), nameof(SpreadLinkSkillTriggers), 300);
	}

	[Fact]
	public void LinkSkillOfAnAllyIsTriggeredByRunningIntoIt()
	{
		Isolated.Run(typeof(SkillsTests), nameof(LinkSkillTriggers));
	}

	/// Sling skills the gacha's weapons carry in turn (their classes joined by ","), each drawn singly (the user's draws so far
	/// set to the ones before it, their counts joined by ",") and worn by the next character, as the equipment menu puts them
	/// on. In the quest picked in the quest menu, each at its turn, its gauge full, enters its sling skill through the face's
	/// and the skill select's buttons, hits the slime (the hammer's sticky bomb sticks to it and goes off; the piercing beam
	/// reaches it within its own distance; the gate's daggers fly at their own speed, one for each of its numbers) and ends
	/// its turn. With a distance other than 0, the slime first stands that far from the player, on its line.
	static void SingleDrawnSlingSkillsHit(string drawnBefore, string classes, string distance)
	{
		Menu_Home home = UiTests.AtHome();
		string[] names = classes.Split(',');
		for (int chara = 0; chara < names.Length; chara++)
		{
			UiTests.Server.Users[0].SlingDrawn = int.Parse(drawnBefore.Split(',')[chara]);
			GachaGetModel drawn = null;
			Singleton<HTTPRequest2>.I.RequestAPI<GachaGetModel>("/gacha/get", HTTP.MakePostParams2("sId", "1"), m => drawn = m);
			UiTests.Until(() => drawn != null);
			CharaModels worn = null;
			Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>("/chara/changeequipment", HTTP.MakePostParams2("charaId", (chara + 1).ToString(), "equipmentId", drawn.equipments[0].id.ToString(), "position", "1"), m => worn = m);
			UiTests.Until(() => worn != null);
		}
		UiTests.Tap(BattleTests.ToPartyConfirmation(home), "ButtonQuestStart");
		UiTests.Until(() => BattleManager.I?.State?.CurrentStateNo == BATTLE_STATE.TURN_MAIN, 60);
		for (int chara = 0; chara < names.Length; chara++)
		{
			var (player, slime, hp) = SlingSkillTurn("Player" + chara);
			Assert.Equal("SlingSkill_" + names[chara], player.GetComponent<SlingSkillBase>().GetType().Name);
			if (distance != "0") slime.CacheTrans.position = player.CacheTrans.position + (slime.CacheTrans.position - player.CacheTrans.position).normalized * float.Parse(distance);
			BattleTests.Shoot(player, slime.CacheTrans.position, 10); // held a third of a second: a beam hurts only while pulled, from a tenth on
			UiTests.Until(() => player.State.Current != Logic_Character_State.STATE.SLING_HOLD && slime.Status.HP < hp, 20);
			Assert.NotEqual(Logic_Character_State.STATE.SLING_HOLD, player.State.Current);
			Assert.True(slime.Status.HP < hp, names[chara] + " did not hit the slime");
		}
	}

	[Fact]
	public void TheHammersStickyBombHitsAndEndsItsTurn()
	{
		Assert.DoesNotContain(Isolated.Run(typeof(SkillsTests), nameof(SingleDrawnSlingSkillsHit), 300, null, "136", "Hammer", "0"), line => line.Contains("Exception"));
	}

	[Fact]
	public void PiercingBeamAndGateOfBabylonHitAndEndTheirTurns()
	{
		Assert.DoesNotContain(Isolated.Run(typeof(SkillsTests), nameof(SingleDrawnSlingSkillsHit), 300, null, "104,119", "DarkPierceBeam,GateOfBabylonDark", "0"), line => line.Contains("Exception"));
	}

	/// The piercing beam's distance (its parameter's 100) is a plain length: a slime 11 away is hit.
	[Fact]
	public void APiercingBeamReachesItsWholeDistance()
	{
		Isolated.Run(typeof(SkillsTests), nameof(SingleDrawnSlingSkillsHit), 300, null, "104", "DarkPierceBeam", "11");
	}
}
