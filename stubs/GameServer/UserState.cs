// Part of the API server stand-in: one registered user's data kept in memory, and each route's answer
// built from it and the other users' in the shape the game's model of that route reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed class UserState
	{
		// Error numbers as the game's ErrorCode (Message.error_msg) counts them.
		public const int ERR_CHARA_INVALID_EQUIPMENT_POSITION = 7, ERR_CHARA_NOT_OWN_EQUIPMENT = 9, ERR_GOLD_LACK_GOLD = 12,
			ERR_EQUIPMENT_NOT_OWN = 22, ERR_EQUIPMENT_COMPO_BASE_IS_NOT_FOUND = 24, ERR_EQUIPMENT_COMPO_LACK_MONEY = 31,
			ERR_EQUIPMENT_COMPO_MATERIAL_NOT_ENOUGH = 33, ERR_EQUIPMENT_COMPO_CANNOT_EVOLVE_EQUIPMENT = 34, ERR_EQUIPMENT_REDUCE_NOT_EXIST = 40,
			ERR_EQUIPMENT_REDUCE_CHARA_ATTACHED = 42, ERR_GACHA_DRAW_LACK_GOLD = 52, ERR_ITEM_NOT_ENOUGH = 55, ERR_ITEM_NOT_EXIST = 56, ERR_FRIEND_NOT_EXIST_USER = 44,
			ERR_FRIEND_NOT_FOLLOW = 47, ERR_FRIEND_NOT_EXIST_INVITE_CODE = 50, ERR_QUEST_CANNOT_PLAY_QUEST = 77, ERR_QUEST_LACK_ACTION = 80, ERR_QUEST_NOT_EXIST_QUEST_DATA = 82,
			ERR_QUEST_NOT_EXIST = 89, SERIAL_CODE_IS_INVALID = 109, SERIAL_CODE_IS_ALREADY_USED = 110, ERR_COOP_SEARCH_NOT_FOUND_LOBBY = 151,
			ERR_PRESENT_NOT_EXIST_PRESENT = 169, ERR_USER_AGE_INVALID_PARAMETER = 1033,
			ERR_CONSUMABLE_USE_ALREADY_FULL_ACTION = 1001, ERR_CONSUMABLE_USE_ITEM_NOT_ENOUGH = 1002,
			ERR_ELEMENT_EVOLVE_ELEMENT_NOTHING = 1022, ERR_ELEMENT_EVOLVE_LACK_MONEY = 1023, ERR_ELEMENT_EVOLVE_MATERIAL_NOT_ENOUGH = 1024,
			REGISTER_SLINGSHOT_ACCOUNT_LOGIN_DIFFERENT_EMAIL_OR_PASSWORD_MSG = 128,
			ERR_GOLD_SAFETY_LOCK_PASSWORD_IS_NOT_VALID = 17, ERR_USERSETTING_EMPTY_PASSWORD = 99, ERR_USERSETTING_NOT_SAME_PASSWORD = 101, ERR_USERSETTING_NOT_SAME_CURRENT_PASSWORD = 103,
			ERR_ADVANCED_CHANGE_PASSWORD_TOO_SHORT = 134, ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_NEW_PASSWORD_CONFIRM = 136, ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_INPUTED_SECRET_ANSWER = 143,
			ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_SELECTED = 144, ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_PASSWORD = 150,
			ERR_CHARA_NAME_TOO_LONG = 4, ERR_CHARA_INVALID_FACE_VALUE = 5, ERR_CHARA_NOT_OWN_CHARA = 6, REGISTER_GOOGLE_ACCOUNT_CREATING_ALREADY_REGISTERED_MSG = 129,
			REGISTER_GOOGLE_ACCOUNT_LOGIN_NOT_REGISTERED_GOOGLE_ACCOUNT_MSG = 125, ERR_ADVANCED_GOOGLE_ACCOUNT_CHANGE_PASSWORD_TOO_SHORT = 146, ERR_ADVANCED_GOOGLE_ACCOUNT_PASSWORD_CONFIRM_DIFFERENT = 149;

		/// The tutorial flag's lessons, as the game's TUTORIAL_FLAG bits number them.
		const int QUEST = 1 << 1, EQUIP = 1 << 2, QUEST2 = 1 << 3, COMPO = 1 << 4, GACHA = 1 << 5, MULTI = 1 << 6, EQUIP2 = 1 << 7;

		/// The main monster of the Forest's, co-op and tower quests, as the game numbers its kinds (the slime).
		public const int QuestMonster = 202;

		/// A quest for each monster kind the game fights (the bee, which has no AI, aside), named after
		/// the kind: quest 1000 + the kind's number, one phase of that kind.
		static readonly (int kind, string name)[] MonsterQuests = { (20, "Bull"), (4, "Ballista"), (9, "Bat"), (44, "Dragon"), (19, "Bomb"), (179, "Plant"),
			(202, "Slime"), (31, "Cockatrice"), (232, "Undead knight"), (40, "Dark light demon"), (159, "Minotaur"), (45, "Drain bat"), (52, "Dryard"),
			(83, "Golem"), (56, "Frog"), (72, "Giant bit"), (85, "Holy dragon"), (88, "Iron giant"), (123, "Mimic"), (142, "Mini dragon"), (114, "King shadow"),
			(151, "Mini dryard"), (168, "Mole"), (176, "Mushroom"), (198, "Queen"), (214, "Slime flower"), (228, "Sticky frog"), (238, "Wolf blue"),
			(24, "Bull fire"), (41, "Dark minotaur"), (144, "Mini dragon dark"), (240, "Wolf fire") };

		public static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + Later; } }
		/// The seconds the server's clock runs ahead of the machine's, as a test moves it on.
		public static int Later;
		public readonly string Token = Guid.NewGuid().ToString("N");
		/// The room of the user's equipment box, as a test sets it (a box no larger than the pieces held is full).
		public int BoxCount { set { my["boxCount"] = value; } }
		/// The draws' sling skills so far, as a test sets it (the next draw carries the sling skill after them).
		public int SlingDrawn { set { slingDrawn = value; } }

		readonly JsonObject my, myExt, setting, genderTicket; // the gender change item, which the login names
		readonly List<JsonObject> equipments = new List<JsonObject>(), items = new List<JsonObject>(), presents = new List<JsonObject>(), messages = new List<JsonObject>();
		readonly List<JsonObject> gachas = new List<JsonObject>(), elements = new List<JsonObject>(), consumables = new List<JsonObject>(), evolvable = new List<JsonObject>();
		readonly Dictionary<int, int> draws = new Dictionary<int, int>(); // each gacha's pieces a draw
		/// The sling skills the gacha's weapons carry in turn, by the weapon each fights with (the glove's, blade's, lance's, hammer's, rod's).
		static readonly string[] SlingSkills = { "w_0001 MjolnirRage_US MultiplePoursSword2 FireBeam ArrowUp ArrowUpDark ArrowUpFire ArrowUpHoly ArrowUpIce ArrowUpThunder AttackDestruction BigCyclone "
			+ "Boomerang BoomerangStar CosmicBurst Cure CureBeam CureRange DarkGaugeWave DarkPoursSword DarkSorcer DarkWave Darkroad DarkroadHeight DefenseDestruction DoubleWave "
			+ "Dragon DrainBall DrainBall_Five DrainBall_Three EightSpreadBoomerang FireAndThunder FireAndThunderV1 FireBlast FireGaugeWave FirePoursSword FireSorcer FireWave Firebird "
			+ "Firebird2 Fireroad FireroadHeight FiveSpreadBoomerang FourSpreadBoomerang FreyjaDivineWind_US Glove GravityBlast HolyBlast HolyGaugeWave HolyPoursSword HolySorcer HolyWave "
			+ "Holyroad HolyroadHeight IceBlast IceGaugeWave IcePoursSword IceSorcer IceWave Iceroad IceroadHeight LightningBeam LightningBlast LightningBolt LightningGaugeWave "
			+ "LightningPoursSword LightningSorcer LightningWave Lightningroad LightningroadHeight Meteor MjolnirRage_US_Dark MjolnirRage_US_Fire MjolnirRage_US_Holy "
			+ "MjolnirRage_US_Ice MjolnirRage_US_Thunder MjolnirRage_US_Wind MoveDestruction MultiplePoursSword MussiveSword QuickDestruction Reflectbeam "
			+ "RevivePhoenix Shuriken SixSpreadBoomerang SpiralAir SpreadBoomerang SpreadShield StatusDestruction SummonBull SummonSlime SuperCure SuperCureRange "
			+ "ThreeSpreadBoomerang Waterroad Wind WindBlast WindGaugeWave WindPoursSword WindSorcer WindWave Windroad WindroadHeight",
			"w_b_1001_01 Blade BladeFireArrow DarkPierceBeam Fencegate FirePierceBeam Hand HolyPierceBeam IcePierceBeam LightningBigBang LightningPierceBeam MeteorStorm "
			+ "MeteorStormHeal ShiningArrow ThrowObject WindPierceBeam",
			"w_l_1003_01 DarkDagger FireDagger GateOfBabylonDark GateOfBabylonFire GateOfBabylonHoly GateOfBabylonIce GateOfBabylonThunder GateOfBabylonWind HolyDagger "
			+ "HomingLance IceDagger IceShot Lance Lancebirst Lancegate LightningDagger LightningShot RaisingsunDagger WindDagger",
			"w_h_1002_01 Hammer", "w_r_1004_01 Rod" };
		int slingDrawn; // the draws' sling skills so far
		string retryToken; List<JsonObject> retryDrawn; // the retry the last draw granted, and the pieces it redoes
		readonly List<JsonObject> friends = new List<JsonObject>();
		readonly List<UserState> users;
		readonly HashSet<int> following = new HashSet<int>(), cleared = new HashSet<int>();
		/// The quests whose sub quest is achieved, and the tower floors whose event reward was given.
		readonly HashSet<int> subAchieved = new HashSet<int>(), floorsRewarded = new HashSet<int>();
		/// The quest holding a sub quest (the slime's), achieved by its clear; its sub quests all achieved give 5 gems into the present box.
		const int SubQuest = 1000 + QuestMonster;
		/// The experience the user reaches level lv + 1 at.
		static int RequiredExperience(int lv) { return 10 * lv * (lv + 1); }
		/// The skill experience a piece reaches skill level lv at, by the game's curve (each level 500 x floor(75 (lv - 1)^1.1) more).
		static int SkillExperience(int lv) { return Enumerable.Range(2, Math.Max(0, lv - 1)).Sum(l => (int)Math.Floor(75 * Math.Pow(l - 1, 1.1)) * 500); }
		readonly HashSet<int> pieces = new HashSet<int> { 1 }; // the recipe's pieces held
		/// Forest 1's phases, and the Forest's quests of the game's other battles: the friendly NPC's to protect (quest type 1), the bonus stage
		/// (type 2, of a turn limit) and the extra phase's, whose phase is followed by one of the extra monster (the bat).
		const int ForestPhases = 3, EscortQuest = 11, BonusQuest = 12, ExtraQuest = 13, ExtraMonster = 9, BonusTurns = 10;
		/// The multi quest's phases: the first two's defeats fill the co-op players' All Sling bar, which the last's battle can use.
		const int CoopPhases = 3;
		static readonly (int id, string name)[] ForestQuests = { (EscortQuest, "Forest escort"), (BonusQuest, "Forest bonus"), (ExtraQuest, "Forest extra") };
		/// The special dungeon's quest, which the quest map's special button lists, and the dungeon's, the multi dungeon's and the tower's names.
		static readonly (int id, string name) SpecialQuest = (21, "Cave 1");
		const string SpecialDungeon = "Cave", MultiDungeon = "Colosseum", TowerDungeon = "Tower";
		/// The quest whose clear drops the recipe's missing piece (the Forest's, which the quest menu offers).
		const int RecipeQuest = 1;
		readonly HashSet<string> serialsUsed = new HashSet<string>();
		readonly Dictionary<string, int> battles = new Dictionary<string, int>();
		readonly Dictionary<int, JsonObject> lobbies;
		int tutorialFlag, nextId = 100;
		bool watchGiven; // the gift of a friend met on the quest map, given once
		JsonObject coopInvite; // a mutual follower's invitation to their lobby, which Home offers
		/// The leader's looks (its face, whose letter is its gender, and its eyes), which the registration sets.
		readonly JsonObject leaderAvatar = new JsonObject { ["face"] = "m1", ["eye"] = 1 };
		/// The other characters' looks, each character's name once changed, and the characters whose one free change of looks is spent.
		readonly Dictionary<int, JsonObject> avatars = new Dictionary<int, JsonObject> { [2] = new JsonObject { ["face"] = "m1", ["eye"] = 1 }, [3] = new JsonObject { ["face"] = "f1", ["eye"] = 1 } };
		readonly Dictionary<int, string> charaNames = new Dictionary<int, string>();
		readonly HashSet<int> freeChangeSpent = new HashSet<int>();
		/// The weapons a new player picks from at registration (the registration's 1 to 3), as the game's initial weapon select shows them.
		static readonly string[] InitialWeapons = { "w_b_1001_01", "w_l_1003_01", "w_h_1002_01" };
		/// The login bonus's days in turn (its reward's type and attributes as a present's), the days given so far and the day (of the clock) the last was.
		static readonly (int type, string attributes, string text)[] LoginBonuses = { (1, "5", "Day 1: 5 gems"), (2, "1000", "Day 2: 1000 coins"), (1, "10", "Day 3: 10 gems") };
		int bonusDays, bonusDay = -1;
		/// The tower's floors (floor n's quest is 100 + n) and the one being climbed: those below it are cleared.
		const int TowerFloors = 2;
		int towerFloor = 1;
		/// A tower run's area points: the turns its floors may take (a run is its event token), and each run's left.
		const int RunTurns = 30;
		readonly Dictionary<string, int> runTurns = new Dictionary<string, int>();
		string mail, password, secretQuestion, secretAnswer; // the account transfer's, once set
		string safetyPassword; // the safety lock's, once set (kept when the lock is turned off)
		string googleAccount, googleKey, googlePassword; // the Google account registered for the transfer, and its password once set

		/// Whether the request's mail and password (or Google account and its key) are the ones this user set for the account transfer.
		public bool Transfers(Dictionary<string, string> f)
		{
			string m, p;
			if (googleAccount != null && f.TryGetValue("account", out m) && f.TryGetValue("accountKey", out p)) return m == googleAccount && p == googleKey;
			return mail != null && f.TryGetValue("email", out m) && f.TryGetValue("password", out p) && m == mail && p == password;
		}

		/// The two fixed friends and every other registered user.
		List<JsonObject> others { get { return friends.Concat(users.Where(u => u != this).Select(u => new JsonObject { ["id"] = u.my["id"].DeepClone(),
			["name"] = u.my["name"].DeepClone(), ["lv"] = u.my["lv"].DeepClone(), ["appeal"] = u.my["appeal"].DeepClone(), ["lastLoginAt"] = Now,
			["inviteCode"] = u.myExt["inviteCode"].DeepClone() })).ToList(); } }

		/// Registers a user among the users (ids 1, 4, 5, ...: 2 and 3 are the fixed friends); the lobbies are shared.
		public UserState(List<UserState> users)
		{
			int id = users.Count == 0 ? 1 : users.Count + 3;
			this.users = users;
			lobbies = users.Count == 0 ? new Dictionary<int, JsonObject>() : users[0].lobbies;
			users.Add(this);
			my = new JsonObject { ["id"] = id, ["name"] = "Player", ["lv"] = 1, ["experience"] = 0, ["requiredExperience"] = RequiredExperience(1),
				["action"] = 15, ["maxAction"] = 20, ["refActionAt"] = Now, ["recoveryMin"] = 5, ["ticketNum"] = 3, ["maxTicket"] = 3,
				["refTicketAt"] = Now, ["boxCount"] = 100, ["money"] = 5000, ["friendPoint"] = 0, ["maxFollowCnt"] = 30,
				["maxFollowerCnt"] = 30, ["maxCost"] = 60, ["appeal"] = "", ["language"] = "en", ["locale"] = "en",
				["updatingLastPlayInterval"] = 300 };
			myExt = new JsonObject { ["gold"] = 50, ["friCnt"] = 0, ["inviteCode"] = "PLAYER" + id, ["customInviteCode"] = "",
				["isAgeAuthenticated"] = false, ["is13thOver"] = false };
			setting = new JsonObject { ["bgm"] = "on", ["sound"] = "on", ["stopper"] = "off", ["safety"] = "off",
				["autorotation"] = "on", ["highquality"] = "on" };
			string[][] starters = { new[] { "w_0001", "1" }, new[] { "h_0001_%s", "2" }, new[] { "b_0001_%s", "3" }, new[] { "ac_0001", "4" } };
			// Three characters (two stand on a battle's field, the third in reserve), each wearing its
			// own starter equipment (the others a glove of their own), its armour of its gender (the third is a woman).
			for (int chara = 1; chara <= 3; chara++)
				foreach (string[] s in starters) equipments.Add(Equipment(chara > 1 && s[1] == "1" ? "w_g_000" + (chara + 2) : s[0], int.Parse(s[1]), chara));
			for (int chara = 1; chara <= 3; chara++) Dress(chara);
			// The leader's weapon carries a sling skill; the second character's body a link skill (its asset the battle loads).
			equipments[2]["equipmentId"] = 20002; // the leader's initial body, whose change the equip lesson teaches
			equipments[0]["haveSling"] = true;
			equipments[0]["skills"] = new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "Fire blast", ["description"] = "A blast of fire where the shot lands.",
				["classname"] = "SlingSkill_FireBlast", ["skillType"] = 0, ["rate"] = 10 });
			equipments[6]["skills"] = new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "Fire circle", ["description"] = "A circle of fire around its wearer.",
				["classname"] = "CircleLinkSkill", ["skillType"] = 2, ["path"] = "battle/skill/CircleLinkSkill", ["version"] = 1 });
			// The second character's glove transforms while its gauge holds half the points (a B weapon: untransformed it fights as a C);
			// it carries the glove's sling skill, which spends the gauge.
			equipments[4]["haveSling"] = true;
			equipments[4]["skills"] = new JsonArray(new JsonObject { ["id"] = 4, ["name"] = "Glove shot", ["description"] = "Three bouncing shots that burst where they land.",
				["classname"] = "SlingSkill_Glove", ["skillType"] = 0, ["rate"] = 10 });
			equipments[4]["hasTrans"] = true;
			equipments[4]["transReqSp"] = 50;
			equipments[4]["rarity"] = 20;
			// The second character's head carries a party passive skill (the party's defence); the third's a passive skill (its own attack).
			equipments[5]["skills"] = new JsonArray(new JsonObject { ["id"] = 2, ["name"] = "Guard wall", ["description"] = "Raises the party's defence.",
				["classname"] = "DefenceBuffPartyPassiveSkill", ["skillType"] = 1, ["rate"] = 20 });
			equipments[9]["skills"] = new JsonArray(new JsonObject { ["id"] = 3, ["name"] = "Strength", ["description"] = "Raises its wearer's attack.",
				["classname"] = "AttackBuffPassiveSkill", ["skillType"] = 1, ["rate"] = 10 });
			items.Add(new JsonObject { ["id"] = 1, ["name"] = "Potion", ["count"] = 3, ["rarity"] = 10, ["material"] = 0, ["price"] = 10, ["model"] = "i_0001", ["compoFlag"] = false });
			// A stamina item: used, it refills the user's action.
			consumables.Add(new JsonObject { ["id"] = 1, ["name"] = "Stamina potion", ["desc"] = "Refills stamina.", ["model"] = "c_0001", ["modelVersion"] = 1, ["count"] = 2 });
			// Materials: an enhance material (its experience raises a piece's level) and an evolve material.
			items.Add(new JsonObject { ["id"] = 2, ["name"] = "Magic stone", ["count"] = 5, ["rarity"] = 10, ["material"] = 1, ["price"] = 10, ["model"] = "i_0002",
				["compoFlag"] = true, ["experience"] = 100, ["skillExperience"] = 40000, ["compoPrice"] = 50 });
			items.Add(new JsonObject { ["id"] = 3, ["name"] = "Evolve stone", ["count"] = 2, ["rarity"] = 10, ["material"] = 1, ["price"] = 10, ["model"] = "i_0003", ["compoFlag"] = false });
			// The gender change item: one changes a piece's gender.
			genderTicket = new JsonObject { ["id"] = 4, ["name"] = "Gender ticket", ["count"] = 2, ["rarity"] = 10, ["material"] = 0, ["price"] = 10, ["model"] = "i_0004", ["compoFlag"] = false, ["egcn"] = 1 };
			items.Add(genderTicket);
			// A spare weapon at its top level, not worn: it evolves into w_0003 with an evolve stone, and gives a magic stone when disintegrated.
			JsonObject spare = Equipment("w_0002", 1, -1);
			spare["level"] = 20;
			spare["evolvePrice"] = 100;
			spare["nextEquipmentId"] = 3;
			spare["nextEquipment"] = new JsonObject { ["name"] = "w_0003", ["model"] = "w_0003", ["rarity"] = 20, ["material"] = 1, ["cost"] = 6 };
			spare["evolveMaterials"] = new JsonArray(new JsonObject { ["id"] = 3, ["count"] = 1, ["material"] = 1, ["rarity"] = 10, ["model"] = "i_0003" });
			spare["items"] = new JsonArray(new JsonObject { ["id"] = 2, ["name"] = "Magic stone", ["count"] = 1, ["model"] = "i_0002" });
			equipments.Add(spare);
			// A second spare weapon at its top level: it evolves into w_0006 with the other evolve stone.
			JsonObject second = Equipment("w_0005", 1, -1);
			foreach (string key in new[] { "level", "evolvePrice", "nextEquipmentId", "nextEquipment", "evolveMaterials" }) second[key] = spare[key].DeepClone();
			second["nextEquipment"]["name"] = "w_0006";
			second["nextEquipment"]["model"] = "w_0006";
			equipments.Add(second);
			// A spare female head, not worn.
			JsonObject head = Equipment("h_0001_%s", 2, -1);
			head["gender"] = 2;
			equipments.Add(head);
			// A spare male head, not worn, at its top level: its next form takes three evolve stones, more than the user holds.
			head = Equipment("h_0002_%s", 2, -1);
			head["gender"] = 1;
			head["level"] = 20;
			head["evolvePrice"] = 100;
			head["nextEquipmentId"] = 6;
			head["nextEquipment"] = new JsonObject { ["name"] = "h_0003_%s", ["model"] = "h_0003_%s", ["rarity"] = 20, ["material"] = 1, ["cost"] = 6, ["gender"] = 1 };
			head["evolveMaterials"] = new JsonArray(new JsonObject { ["id"] = 3, ["count"] = 3, ["material"] = 1, ["rarity"] = 10, ["model"] = "i_0003" });
			equipments.Add(head);
			// A spare SS body, not worn, with a link skill: its skill levels by the materials' skill experience (the magic stone's),
			// it awakens once with an SS awakening item (each adding a tenth of its top defence), and an upper item breaks its limit by one more.
			JsonObject ss = Equipment("b_0002_%s", 3, -1);
			foreach (var (key, value) in new (string, JsonNode)[] { ("rarity", 50), ("gender", 1), ("skillLevel", 1), ("maxSkillLevel", 5), ("nextSkillLevelExperience", SkillExperience(2)),
				("maxAwakeNum", 1), ("upperAwakeNum", 1), ("awakeRate", 0.1), ("minValue", 50), ("maxValue", 100), ("growth", 1), ("addedParamByAwake", 0) }) ss[key] = value;
			ss["skills"] = new JsonArray(new JsonObject { ["id"] = 5, ["name"] = "Fire ring", ["description"] = "A ring of fire around its wearer.",
				["classname"] = "CircleLinkSkill", ["skillType"] = 2, ["path"] = "battle/skill/CircleLinkSkill", ["version"] = 1 });
			equipments.Add(ss);
			items.Add(new JsonObject { ["id"] = 402, ["name"] = "SS awakening orb", ["count"] = 2, ["rarity"] = 50, ["material"] = 99, ["price"] = 10, ["model"] = "i_0402", ["compoFlag"] = false });
			items.Add(new JsonObject { ["id"] = 405, ["name"] = "Limit breaker", ["count"] = 1, ["rarity"] = 50, ["material"] = 99, ["price"] = 10, ["model"] = "i_0405", ["compoFlag"] = false, ["upc"] = 1 });
			// Spare bodies, not worn, each carrying a link skill of another kind (its bundle the battle loads once it is worn), male and female in turn.
			foreach (string link in new[] { "Discrete", "Linear", "Spread", "Status" })
			{
				JsonObject body = Equipment("b_0003_%s", 3, -1);
				body["gender"] = link == "Discrete" || link == "Spread" ? 1 : 2;
				body["skills"] = new JsonArray(new JsonObject { ["id"] = 1, ["name"] = link + " link", ["description"] = "A " + link.ToLowerInvariant() + " link skill.",
					["classname"] = link + "LinkSkill", ["skillType"] = 2, ["path"] = "battle/skill/" + link + "LinkSkill", ["version"] = 1 });
				equipments.Add(body);
			}
			// An element whose one piece fits a slot of that shape (each piece has one).
			elements.Add(new JsonObject { ["id"] = 1, ["name"] = "Fire element", ["desc"] = "", ["categoryId"] = 1, ["rarity"] = 10, ["count"] = 1,
				["skills"] = new JsonArray(), ["evolves"] = new JsonArray(), ["mdl"] = "el_0001", ["img"] = "el_0001",
				["pieces"] = new JsonArray(new JsonObject { ["id"] = 1, ["img"] = "piece_01", ["slotShape"] = new JsonObject { ["id"] = 1, ["img"] = "slot_01" } }) });
			// The third character's head holds a fire element in its slot.
			equipments[9]["usedList"] = new JsonArray(new JsonObject { ["sIndex"] = 0, ["eId"] = 1, ["eName"] = "Fire element", ["canRmv"] = true, ["pieces"] = elements[0]["pieces"].DeepClone() });
			// The element the fire element evolves into, for one fire element and 100 coins.
			evolvable.Add(new JsonObject { ["id"] = 2, ["name"] = "Great fire element", ["desc"] = "", ["categoryId"] = 1, ["rarity"] = 20, ["evolvePrice"] = 100,
				["skills"] = new JsonArray(), ["mdl"] = "el_0002", ["img"] = "el_0002", ["pieces"] = elements[0]["pieces"].DeepClone(),
				["evolves"] = new JsonArray(new JsonObject { ["id"] = 1, ["count"] = 1, ["evolveCount"] = 1, ["categoryId"] = 1, ["rarity"] = 10, ["img"] = "el_0001", ["skills"] = new JsonArray() }) });
			// The gachas on offer, one draw and ten draws (their pieces are shown, not owned).
			foreach (var (gachaId, name, price, count) in new[] { (1, "Basic gacha", 5, 1), (2, "Ten draws", 45, 10) })
			{
				draws[gachaId] = count;
				gachas.Add(new JsonObject { ["id"] = gachaId, ["nm"] = name, ["pr"] = price, ["sAt"] = Now, ["eAt"] = Now + 86400,
					["eqs"] = new JsonArray(Equipment("w_0002", 1, -1)), ["reqs"] = new JsonArray(Equipment("w_0002", 1, -1)), ["ifa"] = new JsonArray(),
					["ap"] = "GachaShowCase", ["av"] = 1, ["sap"] = "GachaSlimeHige", ["sav"] = 1, ["cap"] = "GachaDisplayCar", ["cav"] = 1 });
				if (count == 10) { gachas.Last()["retryMessage"] = "Not happy? The slime redoes your draw!"; gachas.Last()["canRetry"] = true; } // the ten draws offer a retry
			}
			presents.Add(new JsonObject { ["id"] = "p1", ["text"] = "Welcome gift", ["createdAt"] = Now, ["type"] = 1, ["attributes"] = "5" });
			presents.Add(new JsonObject { ["id"] = "p2", ["text"] = "Starter coins", ["createdAt"] = Now, ["type"] = 2, ["attributes"] = "100" });
			presents.Add(new JsonObject { ["id"] = "p3", ["text"] = "Friend gift", ["createdAt"] = Now, ["type"] = 1, ["attributes"] = "3" });
			messages.Add(new JsonObject { ["id"] = 1, ["fromUserId"] = 2, ["fromUserName"] = "Friend2", ["toUserId"] = id, ["body"] = "Hello", ["createdAt"] = Now, ["showAt"] = Now });
			for (int i = 2; i <= 3; i++)
				friends.Add(new JsonObject { ["id"] = i, ["name"] = "Friend" + i, ["lv"] = i * 5, ["appeal"] = "", ["lastLoginAt"] = Now, ["inviteCode"] = "FRIEND" + i });
		}

		JsonObject Equipment(string model, int position, int chara)
		{
			return new JsonObject { ["id"] = nextId++, ["equipmentId"] = nextId, ["name"] = model, ["model"] = model, ["position"] = position,
				["type"] = position, ["level"] = 1, ["maxLevel"] = 20, ["atk"] = 100, ["def"] = 50, ["hp"] = 300, ["rarity"] = 10, ["material"] = 1,
				["cost"] = 5, ["desc"] = "A " + model + ".", ["equipCharaId"] = chara, ["skills"] = new JsonArray(), ["items"] = new JsonArray(),
				["evolveMaterials"] = new JsonArray(), ["slotList"] = new JsonArray(new JsonObject { ["id"] = 1, ["img"] = "slot_01" }), ["usedList"] = new JsonArray() };
		}

		/// The character's worn armour takes its gender, as the game numbers it (1 male, 2 female), from the letter of its face.
		void Dress(int chara)
		{
			JsonObject looks = chara == 1 ? leaderAvatar : avatars[chara];
			foreach (JsonObject worn in equipments.Where(e => (int)e["equipCharaId"] == chara && ((int)e["position"] == 2 || (int)e["position"] == 3)))
				worn["gender"] = ((string)looks["face"]).StartsWith("m") ? 1 : 2;
		}

		/// A drawn weapon: the next sling skill in turn, on the weapon it fights with, its bundle named by its path and version.
		JsonObject SlingWeapon()
		{
			var turn = SlingSkills.SelectMany(k => k.Split(' ').Skip(1).Select(c => (model: k.Split(' ')[0], skill: "SlingSkill_" + c))).ToArray();
			var (model, skill) = turn[slingDrawn++ % turn.Length];
			JsonObject weapon = Equipment(model, 1, -1);
			weapon["haveSling"] = true;
			weapon["skills"] = new JsonArray(new JsonObject { ["id"] = 10 + slingDrawn, ["name"] = skill, ["description"] = "The sling skill " + skill + ".", ["classname"] = skill,
				["skillType"] = 0, ["rate"] = 10, ["path"] = "battle/skill/" + skill, ["version"] = 1 });
			// A skill of two attributes (its name joins them by "And") carries both, each at the skill's rate, as "Name:rate,...".
			string[] attributes = skill.Substring("SlingSkill_".Length).Replace("V1", "").Split("And");
			if (attributes.Length > 1) weapon["skills"][0]["attr_array"] = string.Join(",", attributes.Select(a => a + ":10"));
			return weapon;
		}

		/// The one recipe, of two pieces; complete, it gives its piece, a weapon.
		JsonObject Recipe()
		{
			return new JsonObject { ["id"] = 1, ["name"] = "Recipe1", ["category"] = 0, ["baseModel"] = "re_base00", ["pieceModel"] = "re_piece00", ["pieceTexture"] = "re_stone00",
				["isCompleted"] = pieces.Count == 2, ["equipment"] = new JsonObject { ["name"] = "w_0004", ["model"] = "w_0004", ["position"] = 1, ["rarity"] = 20 },
				["pieces"] = new JsonArray(new[] { 1, 2 }.Select(id => (JsonNode)new JsonObject { ["id"] = id, ["no"] = id, ["isHaving"] = pieces.Contains(id) }).ToArray()) };
		}

		/// The bonus stage's rewards by the turns left at its win: an item and a rank's stamp for each third of its turn limit.
		static JsonObject BonusData()
		{
			var ranks = new[] { (7, BonusTurns, "bonus_rank_s", 3), (4, 6, "bonus_rank_a", 2), (0, 3, "bonus_rank_b", 1) };
			return new JsonObject { ["models"] = new JsonArray(), ["modelVersion"] = 1, ["bonusReward"] = new JsonObject { ["money"] = 100, ["turnItems"] = new JsonArray(ranks.Select(r =>
				(JsonNode)new JsonObject { ["fromTurn"] = r.Item1, ["toTurn"] = r.Item2, ["model"] = r.Item3, ["modelVersion"] = 1, ["isEquipment"] = false, ["equipments"] = new JsonArray(),
					["items"] = new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "Herb", ["model"] = "item_0001", ["modelVersion"] = 1, ["rarity"] = r.Item4, ["desc"] = "" }) }).ToArray()) } };
		}

		/// A request value encrypted with the protocol's shared key and IV (AES, 256-bit blocks, CBC, base 64).
		static string Decrypt(string value)
		{
			var cipher = new RijndaelManaged { BlockSize = 256 }.CreateDecryptor(Encoding.UTF8.GetBytes("SHARED_KEY_PLACEHOLDER_32_CHARS_"), Encoding.UTF8.GetBytes("SHARED_IV_PLACEHOLDER_32_CHARS__"));
			byte[] bytes = Convert.FromBase64String(value);
			return Encoding.UTF8.GetString(cipher.TransformFinalBlock(bytes, 0, bytes.Length));
		}

		public static JsonObject Error(int code, string message)
		{
			return new JsonObject { ["error"] = new JsonArray(code.ToString(), message) };
		}

		static JsonArray List(IEnumerable<JsonObject> list)
		{
			return new JsonArray(list.Select(o => (JsonNode)o.DeepClone()).ToArray());
		}

		JsonObject Chara(int id = 1)
		{
			Func<int, JsonNode> part = p => equipments.First(e => (int)e["equipCharaId"] == id && (int)e["position"] == p).DeepClone();
			return new JsonObject { ["id"] = id, ["charaId"] = id, ["leader"] = id == 1, ["name"] = charaNames.GetValueOrDefault(id, (string)my["name"]),
				["avatar"] = id == 1 ? leaderAvatar.DeepClone() : avatars[id].DeepClone(), ["freeCount"] = freeChangeSpent.Contains(id) ? 0 : 1, ["synergy"] = new JsonObject { ["material"] = 1, ["count"] = 0 },
				["weapon"] = part(1), ["head"] = part(2), ["body"] = part(3), ["accessory"] = part(4),
				["cost"] = Enumerable.Range(1, 3).Sum(p => (int)part(p)["cost"]), ["maxCost"] = my["maxCost"].DeepClone(), ["skills"] = new JsonArray() };
		}

		/// The user's characters: the leader first.
		JsonArray Charas() { return new JsonArray(Chara(1), Chara(2), Chara(3)); }

		JsonObject Owned(int id) { return equipments.FirstOrDefault(e => (int)e["id"] == id); }

		/// The character wearing the piece, or null.
		JsonObject WornBy(JsonObject equipment) { return (int)equipment["equipCharaId"] > 0 ? Chara((int)equipment["equipCharaId"]) : null; }

		/// The items of an "id:count,id:count" list, or null when the user lacks one of them.
		List<(JsonObject item, int count)> Materials(string list)
		{
			var taken = list.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(':'))
				.Select(p => (item: items.FirstOrDefault(i => (int)i["id"] == int.Parse(p[0])), count: int.Parse(p[1]))).ToList();
			return taken.Count == 0 || taken.Any(t => t.item == null || t.count < 1 || (int)t.item["count"] < t.count) ? null : taken;
		}

		/// The user's elements an element evolves from, with the counts it takes, or null when one is short.
		List<(JsonObject element, int count)> EvolveMaterials(JsonObject evolving)
		{
			var taken = ((JsonArray)evolving["evolves"]).Select(m => (element: elements.FirstOrDefault(e => (int)e["id"] == (int)m["id"]), count: (int)m["evolveCount"])).ToList();
			return taken.Any(t => t.element == null || (int)t.element["count"] < t.count) ? null : taken;
		}

		void Spend(IEnumerable<(JsonObject item, int count)> taken, int money)
		{
			foreach (var (item, count) in taken) item["count"] = (int)item["count"] - count;
			items.RemoveAll(i => (int)i["count"] <= 0);
			my["money"] = (int)my["money"] - money;
		}

		/// Whether the other user follows this one (the fixed friends follow no one).
		bool FollowsMe(int id) { return users.Any(u => (int)u.my["id"] == id && u.following.Contains((int)my["id"])); }

		/// The lobby this user owns or has joined, or null.
		JsonObject MyLobby() { return lobbies.Values.FirstOrDefault(l => (int)l["userId"] == (int)my["id"] || (int?)l["partnerUserId"] == (int)my["id"]); }

		/// The characters of the user of that id (none for no user).
		JsonArray CharasOf(JsonNode id) { return users.FirstOrDefault(u => (int)u.my["id"] == (int?)id)?.Charas() ?? new JsonArray(); }

		/// A co-op battle's party by the lobby's picks (each "main,sub", indexes into its user's
		/// characters), in the order of the players' ids: the owner's MAIN, the guest's MAIN, the
		/// owner's SUB, the guest's SUB.
		JsonArray CoopDeck(string mine, string partners)
		{
			JsonObject lobby = MyLobby();
			bool owner = (int)lobby["userId"] == (int)my["id"];
			int[][] picks = new[] { owner ? mine : partners, owner ? partners : mine }.Select(p => p.Split(',').Select(int.Parse).ToArray()).ToArray();
			JsonArray[] charas = { CharasOf(lobby["userId"]), CharasOf(lobby["partnerUserId"]) };
			return new JsonArray(Enumerable.Range(0, 4).Select(i => charas[i % 2][picks[i % 2][i / 2]].DeepClone()).ToArray());
		}

		/// The distance in kilometres between two places (latitudes and longitudes in degrees) over the earth's surface.
		static double Kilometres(double lat1, double lon1, double lat2, double lon2)
		{
			double rad = Math.PI / 180, a = Math.Pow(Math.Sin((lat2 - lat1) * rad / 2), 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin((lon2 - lon1) * rad / 2), 2);
			return 2 * 6371 * Math.Asin(Math.Sqrt(a));
		}

		/// A lobby as this user sees it: the guest's view has the guest as its user, and not as the owner.
		JsonObject LobbyView(JsonObject lobby)
		{
			JsonObject view = (JsonObject)lobby.DeepClone();
			if ((int)lobby["userId"] == (int)my["id"]) return view;
			view["userId"] = my["id"].DeepClone();
			view["partnerUserId"] = lobby["userId"].DeepClone();
			view["isOwner"] = false;
			return view;
		}

		JsonObject Friend(JsonObject other)
		{
			JsonObject f = (JsonObject)other.DeepClone();
			// 2 mutual, 1 one way (either way), 0 none.
			f["followStatus"] = (following.Contains((int)other["id"]) ? 1 : 0) + (FollowsMe((int)other["id"]) ? 1 : 0);
			f["chara"] = Chara();
			f["chara"]["name"] = (string)other["name"];
			return f;
		}

		JsonObject With(params (string, JsonNode)[] pairs)
		{
			var o = new JsonObject();
			foreach (var (key, value) in pairs) o[key] = value;
			return o;
		}

		/// The quest's sub quests as the user stands in them (ACHIEVED 1, NOW_ACHIEVED 2 when the result just achieved it), and the reward of them all.
		JsonArray Sub(int quest, bool now)
		{
			return quest != SubQuest ? new JsonArray() : new JsonArray(new JsonObject { ["user"] = now ? 2 : subAchieved.Contains(quest) ? 1 : 0, ["view"] = 0, ["desc"] = "Clear the quest",
				["rewards"] = new JsonArray() });
		}
		JsonArray CompReward(int quest) { return quest != SubQuest ? new JsonArray() : new JsonArray(new JsonObject { ["type"] = 1, ["attributes"] = "5" }); }

		/// A tower run's area points, from those left before a floor to those left now.
		static JsonObject AreaPoints(int previous, int current) { return new JsonObject { ["previousTurn"] = previous, ["currentTurn"] = current, ["maxTurn"] = RunTurns }; }

		JsonNode My() { return my.DeepClone(); }
		JsonNode MyExt() { return myExt.DeepClone(); }

		public JsonObject Handle(string path, Dictionary<string, string> f)
		{
			string Field(string key) { string v; return f.TryGetValue(key, out v) ? v : ""; }
			int Id(string key) { int v; return int.TryParse(Field(key), out v) ? v : 0; }
			double Degrees(string key) { double v; return double.TryParse(Field(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : 0; }
			JsonObject other;
			int questAt = path.IndexOf("/questId/");
			if (questAt > 0) { f["questId"] = path.Substring(questAt + 9); path = path.Substring(0, questAt); }
			switch (path)
			{
			case "/user/create": // the name, the leader's face and eyes, and the weapon it starts with
				if (Field("name").Length > 0) my["name"] = Field("name");
				if (Field("leaderFace").Length > 0) leaderAvatar["face"] = Field("leaderFace");
				if (Id("leaderEye") > 0) leaderAvatar["eye"] = Id("leaderEye");
				Dress(1);
				if (Id("initWeapon") >= 1 && Id("initWeapon") <= InitialWeapons.Length)
				{
					equipments[0]["model"] = InitialWeapons[Id("initWeapon") - 1];
					equipments[0]["name"] = InitialWeapons[Id("initWeapon") - 1];
				}
				return With(("my", My()));
			case "/user/login":
				return With(("my", My()), ("myext", MyExt()), ("charas", Charas()), ("equipments", List(equipments)),
					("items", List(items)), ("consumables", List(consumables)), ("egci", genderTicket.DeepClone()), ("tips", new JsonArray()), ("setting", setting.DeepClone()),
					("tutorialFlag", tutorialFlag), ("downloadAssetList", new JsonArray()), ("synergyRate", new JsonArray()),
					("compoRates", new JsonArray()), ("synergyCombinations", new JsonArray()), ("achievements", new JsonArray()),
					("loadTips", new JsonArray()), ("faceId", 1), ("bladeAttackRate", new JsonObject()),
					("campaignInfo", new JsonObject { ["tipsURL"] = "/news/show/id/8", ["tipsTitle"] = "Welcome campaign", // a campaign running a day from the login, which Home's timer counts down
						["bannerImageInfo"] = new JsonObject { ["imagePath"] = "campaign_banner", ["imageVersion"] = 1 }, ["campaignEndAt"] = Now + 86400 }));
			case "/user/my": case "/user/updatecomment": case "/ticket/recover":
				if (path == "/user/updatecomment") my["appeal"] = Field("comment");
				return With(("my", My()), ("success", true));
			case "/user/updateage": // the birth year and month: the age is authenticated, 13 or over is told
				int year = Id("birthYear"), month = Id("birthMonth");
				if (year < 1900 || month < 1 || month > 12) return Error(ERR_USER_AGE_INVALID_PARAMETER, "Invalid birth date.");
				DateTime today = DateTime.UtcNow;
				myExt["isAgeAuthenticated"] = true;
				myExt["is13thOver"] = (today.Year - year) * 12 + today.Month - month >= 13 * 12;
				return With(("result", "ok"));
			case "/user/myext":
				return With(("myExt", MyExt()));
			case "/user/home":
				return With(("my", My()), ("myExt", MyExt()), ("charas", Charas()), ("count", presents.Count),
					("tutorialFlag", tutorialFlag), ("btnBnrs", new JsonArray()), ("canMultiPlay", true), ("coopInvite", coopInvite?.DeepClone()));
			case "/user/updatetutorialflag":
				tutorialFlag |= Id("flag");
				return With(("tutorialFlag", tutorialFlag));
			case "/user/assetlist":
				return With(("downloadAssetList", new JsonArray()));
			case "/user/status":
				other = others.FirstOrDefault(o => (int)o["id"] == Id("id"));
				return other == null ? Error(ERR_FRIEND_NOT_EXIST_USER, "No such user.") : With(("status", Friend(other)));
			case "/chara/list":
				return With(("charas", Charas()));
			case "/chara/changeavatar": // a character's name, face (its letter the gender, m or f, then 1 to 3) and eyes (1 to 3): its first change free, then 5 gems
				if (Id("charaId") < 1 || Id("charaId") > 3) return Error(ERR_CHARA_NOT_OWN_CHARA, "No such character.");
				if (Field("name").Length < 1 || Field("name").Length > 8) return Error(ERR_CHARA_NAME_TOO_LONG, "The name is too long.");
				if (!System.Text.RegularExpressions.Regex.IsMatch(Field("face"), "^[mf][1-3]$") || Id("eye") < 1 || Id("eye") > 3) return Error(ERR_CHARA_INVALID_FACE_VALUE, "No such face.");
				int changeCost = freeChangeSpent.Contains(Id("charaId")) ? 5 : 0; // the game's COST_TO_CHANGEC_CHARACTER
				if ((int)myExt["gold"] < changeCost) return Error(ERR_GOLD_LACK_GOLD, "Not enough gems.");
				myExt["gold"] = (int)myExt["gold"] - changeCost;
				freeChangeSpent.Add(Id("charaId"));
				JsonObject looks = Id("charaId") == 1 ? leaderAvatar : avatars[Id("charaId")];
				looks["face"] = Field("face");
				looks["eye"] = Id("eye");
				Dress(Id("charaId"));
				charaNames[Id("charaId")] = Field("name");
				return With(("chara", Chara(Id("charaId"))), ("myExt", MyExt()));
			case "/equipment/list":
				return With(("equipments", List(equipments)), ("synergyRate", new JsonArray()), ("compoRates", new JsonArray()),
					("synergyCombinations", new JsonArray()));
			case "/equipment/detail": case "/equipment/favorite":
				JsonObject equipment = equipments.FirstOrDefault(e => (int)e["id"] == Id("id"));
				if (equipment == null) return Error(ERR_EQUIPMENT_NOT_OWN, "No such equipment.");
				if (path == "/equipment/favorite") equipment["favoriteStatus"] = Id("status");
				return With(("equip", equipment.DeepClone()), ("result", "ok"));
			case "/chara/changeequipment": // the user's piece onto the character, the piece worn there before taken off
				equipment = Owned(Id("equipmentId"));
				JsonObject worn = equipments.FirstOrDefault(e => (int)e["equipCharaId"] == Id("charaId") && (int)e["position"] == Id("position"));
				if (equipment == null) return Error(ERR_CHARA_NOT_OWN_EQUIPMENT, "No such equipment.");
				if (worn == null || (int)equipment["position"] != Id("position")) return Error(ERR_CHARA_INVALID_EQUIPMENT_POSITION, "Not for this place.");
				worn["equipCharaId"] = -1;
				equipment["equipCharaId"] = Id("charaId");
				tutorialFlag |= (tutorialFlag & QUEST2) != 0 ? EQUIP | EQUIP2 : EQUIP; // the equip lessons, the second once past the quest's
				return With(("charas", Charas()));
			case "/equipment/compo": // the materials' experience raises the piece's level, a level each 100, for the base's cost / 10 x each one's price
				equipment = Owned(Id("baseId"));
				if (equipment == null) return Error(ERR_EQUIPMENT_COMPO_BASE_IS_NOT_FOUND, "No such equipment.");
				var materials = Materials(Field("items"));
				if (materials == null) return Error(ERR_EQUIPMENT_COMPO_MATERIAL_NOT_ENOUGH, "Not enough materials.");
				int price = materials.Sum(m => (int)Math.Round((int)equipment["cost"] / 10f * ((int?)m.item["compoPrice"] ?? 0) * m.count)), experience = materials.Sum(m => (int?)m.item["experience"] * m.count ?? 0);
				if ((int)my["money"] < price) return Error(ERR_EQUIPMENT_COMPO_LACK_MONEY, "Not enough money.");
				Spend(materials, price);
				tutorialFlag |= COMPO;
				int from = (int)equipment["level"];
				equipment["currentExperience"] = ((int?)equipment["currentExperience"] ?? 0) + experience;
				equipment["level"] = Math.Min((int)equipment["maxLevel"], 1 + (int)equipment["currentExperience"] / 100);
				equipment["levelExperience"] = 100 * ((int)equipment["level"] - 1);
				equipment["nextLevelExperience"] = 100 * (int)equipment["level"];
				equipment["atk"] = 100 + 10 * ((int)equipment["level"] - 1);
				// The skill experience raises the skill level by the game's curve; an awakening item of the piece's rarity awakens it once each up to
				// its maximum, and an upper item raises that maximum by its upc, as far as the piece's limit goes.
				int skillExperience = materials.Sum(m => (int?)m.item["skillExperience"] * m.count ?? 0), maxSkill = (int?)equipment["maxSkillLevel"] ?? 0;
				int rarity = (int)equipment["rarity"], awakening = materials.Where(m => (int)m.item["id"] == (rarity == 50 ? 402 : rarity == 35 || rarity == 40 ? 401 : 0)).Sum(m => m.count);
				int upper = Math.Min((int?)equipment["upperAwakeNum"] ?? 0, materials.Where(m => (int)m.item["id"] >= 405 && (int)m.item["id"] <= 409 && rarity >= 50).Sum(m => ((int?)m.item["upc"] ?? 0) * m.count));
				if (maxSkill > 0)
				{
					equipment["currentSkillExperience"] = ((int?)equipment["currentSkillExperience"] ?? 0) + skillExperience;
					equipment["skillLevel"] = Enumerable.Range(1, maxSkill).Last(l => SkillExperience(l) <= (int)equipment["currentSkillExperience"]);
					equipment["skillLevelExperience"] = SkillExperience((int)equipment["skillLevel"]);
					equipment["nextSkillLevelExperience"] = SkillExperience(Math.Min(maxSkill, (int)equipment["skillLevel"] + 1));
				}
				if (awakening > 0)
				{
					equipment["awake"] = Math.Min((int)equipment["maxAwakeNum"], ((int?)equipment["awake"] ?? 0) + awakening);
					equipment["addedParamByAwake"] = (int)Math.Round((double)equipment["awakeRate"] * (int)equipment["awake"] * (int)equipment["maxValue"]);
				}
				if (upper > 0)
				{
					equipment["maxAwakeNum"] = (int)equipment["maxAwakeNum"] + upper;
					equipment["upperAwakeNum"] = (int)equipment["upperAwakeNum"] - upper;
				}
				// The levels passed, from the one it had to the one it reached, with each one's experience band and attack.
				var levels = Enumerable.Range(from, (int)equipment["level"] - from + 1).ToArray();
				Func<Func<int, int>, JsonArray> each = f => new JsonArray(levels.Select(l => (JsonNode)f(l)).ToArray());
				var leveling = new JsonObject { ["levels"] = each(l => l), ["atks"] = each(l => 100 + 10 * (l - 1)), ["defs"] = each(l => 50), ["hps"] = each(l => 300),
					["currentLevelExperiences"] = each(l => 100 * (l - 1)), ["nextLevelExperiences"] = each(l => 100 * l) };
				return With(("my", My()), ("compo", equipment.DeepClone()), ("useUserItems", new JsonArray(materials.Select(m => (JsonNode)new JsonObject { ["id"] = (int)m.item["id"], ["count"] = m.count }).ToArray())),
					("totalMoney", price), ("totalExperience", experience), ("leveling", leveling), ("chara", WornBy(equipment)), ("mannequinModels", new JsonArray()));
			case "/equipment/evolve": // the piece becomes its next form, for its evolve materials and price
				equipment = Owned(Id("baseId"));
				if (equipment == null) return Error(ERR_EQUIPMENT_NOT_OWN, "No such equipment.");
				if (equipment["nextEquipment"] == null) return Error(ERR_EQUIPMENT_COMPO_CANNOT_EVOLVE_EQUIPMENT, "This piece does not evolve.");
				materials = Materials(string.Join(",", ((JsonArray)equipment["evolveMaterials"]).Select(m => (int)m["id"] + ":" + (int)m["count"])));
				if (materials == null) return Error(ERR_EQUIPMENT_COMPO_MATERIAL_NOT_ENOUGH, "Not enough materials.");
				if ((int)my["money"] < (int)equipment["evolvePrice"]) return Error(ERR_EQUIPMENT_COMPO_LACK_MONEY, "Not enough money.");
				Spend(materials, (int)equipment["evolvePrice"]);
				foreach (string key in new[] { "name", "model", "rarity", "material", "cost" }) equipment[key] = equipment["nextEquipment"][key].DeepClone();
				foreach (string key in new[] { "nextEquipment", "evolvePrice", "nextEquipmentId" }) equipment.Remove(key);
				equipment["evolveMaterials"] = new JsonArray();
				return With(("my", My()), ("evolve", equipment.DeepClone()), ("chara", WornBy(equipment)), ("overFlag", false), ("mannequinModels", new JsonArray()));
			case "/equipment/gender": // the piece's gender changed, for the gender change item
				equipment = Owned(Id("id"));
				if (equipment == null) return Error(ERR_EQUIPMENT_NOT_OWN, "No such equipment.");
				JsonObject ticket = items.FirstOrDefault(i => (int)i["id"] == Id("itemId"));
				materials = ticket == null ? null : Materials(Id("itemId") + ":" + ((int?)ticket["egcn"] ?? 1));
				if (materials == null) return Error(ERR_ITEM_NOT_ENOUGH, "Not enough items.");
				Spend(materials, 0);
				equipment["gender"] = (int?)equipment["gender"] == 1 ? 2 : 1;
				return With(("gce", equipment.DeepClone()), ("ui", ticket.DeepClone()), ("uc", Charas()));
			case "/equipment/reduce": // the pieces are disintegrated into the items they hold
				var reduced = Field("ids").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => Owned(int.Parse(id))).ToList();
				if (reduced.Count == 0 || reduced.Contains(null)) return Error(ERR_EQUIPMENT_REDUCE_NOT_EXIST, "No such equipment.");
				if (reduced.Any(e => WornBy(e) != null)) return Error(ERR_EQUIPMENT_REDUCE_CHARA_ATTACHED, "A worn piece can't be disintegrated.");
				equipments.RemoveAll(reduced.Contains);
				foreach (JsonNode got in reduced.SelectMany(e => (JsonArray)e["items"]))
				{
					JsonObject item = items.FirstOrDefault(i => (int)i["id"] == (int)got["id"]);
					if (item == null) items.Add((JsonObject)got.DeepClone());
					else item["count"] = (int)item["count"] + (int)got["count"];
				}
				return With(("result", "ok"), ("my", My()));
			case "/consumable/use": // one stamina item refills the user's action
				JsonObject consumable = consumables.FirstOrDefault(c => (int)c["id"] == Id("id"));
				if (consumable == null || (int)consumable["count"] < 1) return Error(ERR_CONSUMABLE_USE_ITEM_NOT_ENOUGH, "No such item.");
				if ((int)my["action"] >= (int)my["maxAction"]) return Error(ERR_CONSUMABLE_USE_ALREADY_FULL_ACTION, "Stamina is full.");
				consumable["count"] = (int)consumable["count"] - 1;
				my["action"] = my["maxAction"].DeepClone();
				return With(("my", My()), ("myext", MyExt()), ("consumables", List(consumables)));
			case "/item/list":
				return With(("items", List(items)));
			case "/recipe/list": // one recipe being collected: one of its two pieces is held until the recipe quest drops the other
				return With(("recipes", new JsonArray(Recipe())));
			case "/element/list": case "/element/categorylist":
				return With(("recipes", new JsonArray()), ("elements", List(elements)), ("categorys", new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "Fire", ["img"] = "elc_01" })));
			case "/element/evolvelist": // each element the user's elements evolve into: 1 while its materials and price are held, else 3
				return With(("elements", new JsonArray(evolvable.Select(e => (JsonNode)new JsonObject { ["element"] = e.DeepClone(),
					["isOwned"] = elements.Any(o => (int)o["id"] == (int)e["id"] && (int)o["count"] > 0), ["isEvolve"] = EvolveMaterials(e) != null && (int)my["money"] >= (int)e["evolvePrice"] ? 1 : 3 }).ToArray())));
			case "/element/evolve": // the element is made of its materials, which are spent with its price
				JsonObject evolving = evolvable.FirstOrDefault(e => (int)e["id"] == Id("id"));
				if (evolving == null) return Error(ERR_ELEMENT_EVOLVE_ELEMENT_NOTHING, "No such element.");
				var spent = EvolveMaterials(evolving);
				if (spent == null) return Error(ERR_ELEMENT_EVOLVE_MATERIAL_NOT_ENOUGH, "Not enough materials.");
				if ((int)my["money"] < (int)evolving["evolvePrice"]) return Error(ERR_ELEMENT_EVOLVE_LACK_MONEY, "Not enough money.");
				foreach (var (material, count) in spent) material["count"] = (int)material["count"] - count;
				my["money"] = (int)my["money"] - (int)evolving["evolvePrice"];
				JsonObject made = elements.FirstOrDefault(e => (int)e["id"] == Id("id"));
				if (made == null) { made = (JsonObject)evolving.DeepClone(); made["count"] = 0; elements.Add(made); }
				made["count"] = (int)made["count"] + 1;
				return With(("my", My()), ("evolved", made.DeepClone()));
			case "/element/equip": // the element (or none, -1) into the piece's slot; the element taken out goes back to the user
				equipment = Owned(Id("id"));
				JsonObject element = elements.FirstOrDefault(e => (int)e["id"] == Id("elementId"));
				if (equipment == null) return Error(ERR_EQUIPMENT_NOT_OWN, "No such equipment.");
				if (Id("elementId") != -1 && (element == null || (int)element["count"] < 1)) return Error(ERR_ITEM_NOT_EXIST, "No such element.");
				if (Id("slotIndex") < 0 || Id("slotIndex") >= ((JsonArray)equipment["slotList"] ?? new JsonArray()).Count) return Error(ERR_CHARA_INVALID_EQUIPMENT_POSITION, "No such slot.");
				var used = (JsonArray)equipment["usedList"];
				JsonNode removed = used.FirstOrDefault(u => (int)u["sIndex"] == Id("slotIndex"));
				if (removed != null) { used.Remove(removed); JsonObject back = elements.First(e => (int)e["id"] == (int)removed["eId"]); back["count"] = (int)back["count"] + 1; }
				if (element != null)
				{
					element["count"] = (int)element["count"] - 1;
					used.Add(new JsonObject { ["sIndex"] = Id("slotIndex"), ["eId"] = (int)element["id"], ["eName"] = (string)element["name"], ["canRmv"] = true, ["pieces"] = element["pieces"].DeepClone() });
				}
				return With(("equipment", equipment.DeepClone()), ("elements", List(elements)));
			case "/usersetting/my": case "/usersetting/replace":
				foreach (string key in new[] { "bgm", "sound", "stopper", "safety", "autorotation", "highquality" })
					if (f.ContainsKey(key)) setting[key] = f[key];
				return With(("setting", setting.DeepClone()), ("password", safetyPassword != null), ("result", "ok"));
			case "/usersetting/replacepassword": // the safety lock on (a new password, twice) or off, each by the current password once one is set
				if (safetyPassword != null && Field("nowpassword") != safetyPassword) return Error(ERR_USERSETTING_NOT_SAME_CURRENT_PASSWORD, "The current password is wrong.");
				if (Field("status") == "on" && Field("newpassword").Length == 0) return Error(ERR_USERSETTING_EMPTY_PASSWORD, "No password.");
				if (Field("status") == "on" && Field("newpassword") != Field("confirmpassword")) return Error(ERR_USERSETTING_NOT_SAME_PASSWORD, "The passwords differ.");
				if (Field("status") == "on") safetyPassword = Field("newpassword");
				setting["safety"] = Field("status") == "on" ? "on" : "off";
				return With(("setting", setting.DeepClone()), ("password", safetyPassword != null), ("result", "ok"));
			case "/quest/speciallist": // one special dungeon, whose quest is the slime's, with its speech and the list's
				return With(("dungeons", new JsonArray(new JsonObject { ["id"] = 2, ["name"] = SpecialDungeon, ["difficulty"] = 1, ["x"] = 0, ["y"] = 0, ["msg"] = "A cave opened for a while.",
					["quests"] = new JsonArray(new JsonObject { ["id"] = SpecialQuest.id, ["name"] = SpecialQuest.name, ["requiredAction"] = 5, ["phaseCount"] = 1, ["enableFlag"] = true, ["desc"] = "",
						["sub"] = new JsonArray(), ["compReward"] = new JsonArray() }) })), ("msg", "Special quests are open."));
			case "/quest/normallist":
				var quest = new JsonObject { ["id"] = 1, ["name"] = "Forest 1", ["requiredAction"] = 5, ["phaseCount"] = ForestPhases,
					["enableFlag"] = true, ["desc"] = "", ["sub"] = new JsonArray(), ["compReward"] = new JsonArray() };
				// The dungeon's quests stand in its balloons (one balloon by the town's first place, with no speaker): the monsters' from the last, then the Forest's,
				// as the quest menu shows a balloon's quests from its last; it names the recipe its quest drops a piece of.
				var quests = new JsonArray();
				foreach (var (kind, name) in MonsterQuests)
					quests.Insert(0, new JsonObject { ["id"] = 1000 + kind, ["name"] = name, ["requiredAction"] = 5, ["phaseCount"] = 1, ["enableFlag"] = true, ["desc"] = "",
						["sub"] = Sub(1000 + kind, false), ["compReward"] = CompReward(1000 + kind) });
				foreach (var (id, name) in ForestQuests)
					quests.Add(new JsonObject { ["id"] = id, ["name"] = name, ["requiredAction"] = 5, ["phaseCount"] = 1, ["enableFlag"] = true, ["desc"] = "", ["sub"] = new JsonArray(), ["compReward"] = new JsonArray() });
				quests.Add(quest);
				return With(("dungeons", new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "Forest", ["recipe"] = Recipe(), ["balloons"] = new JsonArray(
					new JsonObject { ["id"] = 1, ["name"] = "Forest gate", ["x"] = 0, ["y"] = 0, ["charaId"] = -1, ["msg"] = "", ["quests"] = quests }) })));
			case "/quest/dungeonlist":
				return With(("dungeonids", new JsonArray(1)), ("specialFlag", true), ("questName", "Forest"));
			case "/quest/multilist": // one multi dungeon with one quest, played in a lobby
				if ((tutorialFlag & GACHA) != 0) tutorialFlag |= MULTI; // the co-op lesson, which follows the gacha's, leads here
				return With(("dungeons", new JsonArray(new JsonObject { ["id"] = 1, ["name"] = MultiDungeon, ["quests"] = new JsonArray(new JsonObject { ["id"] = 1,
					["name"] = "Colosseum 1", ["requiredAction"] = 5, ["phaseCount"] = CoopPhases, ["enableFlag"] = true, ["desc"] = "", ["sub"] = new JsonArray(), ["compReward"] = new JsonArray() }) })));
			case "/quest/friendlist":
				return With(("friends", new JsonArray(others.Where(o => following.Contains((int)o["id"])).Select(o => (JsonNode)Friend(o)).ToArray())),
					("strangers", new JsonArray(others.Where(o => !following.Contains((int)o["id"])).Select(o => (JsonNode)Friend(o)).ToArray())),
					("reward", following.Count == 0 || watchGiven ? null : new JsonObject { ["rewardItemId"] = 1, ["rewardItemType"] = 1, ["rewardItemCount"] = 1, ["rewardItemAttributes"] = "5", ["rewardItemOrder"] = 1 }));
			case "/quest/assignuserwatch": // the map friend's gift (5 gems) goes to the present box
				if (following.Count == 0 || watchGiven || Id("order") != 1) return Error(ERR_PRESENT_NOT_EXIST_PRESENT, "No such gift.");
				watchGiven = true;
				presents.Add(new JsonObject { ["id"] = "w1", ["text"] = "Friend's gift", ["createdAt"] = Now, ["type"] = 1, ["attributes"] = "5" });
				return With(("result", "ok"));
			case "/quest/battle": case "/coop/battle": case "/eventtower/battle": // a tower floor's token is its run's event token, which the next floor and the result send
				if (path == "/coop/battle" && MyLobby() == null) return Error(ERR_COOP_SEARCH_NOT_FOUND_LOBBY, "The lobby is gone.");
				if (path == "/eventtower/battle" && (Id("questId") <= 100 || Id("questId") > 100 + towerFloor)) return Error(ERR_QUEST_CANNOT_PLAY_QUEST, "This floor is not open.");
				if ((int)my["action"] < 5) return Error(ERR_QUEST_LACK_ACTION, "Not enough action points.");
				my["action"] = (int)my["action"] - 5;
				battles[Field("token")] = Id("questId");
				if (path == "/eventtower/battle") runTurns.TryAdd(Field("token"), RunTurns);
				// A quest battle takes the quest lesson while QUEST is not held, so it is answered the
				// flag it starts under; from then the user has taken it (as the game sets it on the answer).
				int battleFlag = tutorialFlag;
				if (path == "/quest/battle") tutorialFlag |= QUEST;
				// The phases of the quest's main monster (the game's CHARA_TYPE number: a monster's quest's
				// kind, else the slime), their layout and rewards, on one map; the layouts are in the parameter index asset.
				var (mainEnemy, questName) = MonsterQuests.FirstOrDefault(q => path == "/quest/battle" && 1000 + q.kind == Id("questId"));
				// Forest 1 (quest 1) has its phase count of them, another quest one; the extra phase's quest's phase is followed by one of its extra monster.
				Func<int, int, JsonObject> Phase = (kind, no) => new JsonObject { ["phaseId"] = no, ["mainEnemy"] = kind, ["layoutNo"] = Id("questId"), ["no"] = no,
					["level"] = 1, ["reward"] = new JsonObject { ["money"] = 100, ["experience"] = 10, ["items"] = new JsonArray(), ["equipment"] = new JsonObject { ["model"] = "" } } };
				bool forest = path == "/quest/battle";
				var phases = new JsonArray(Enumerable.Range(1, forest && Id("questId") == 1 ? ForestPhases : path == "/coop/battle" ? CoopPhases : 1).Select(no => (JsonNode)Phase(questName == null ? QuestMonster : mainEnemy, no)).ToArray());
				if (forest && Id("questId") == ExtraQuest) phases[0]["e"] = Phase(ExtraMonster, 1);
				// The bonus stage's phase is fought within its turn limit; its bonus rewards by the turns left.
				if (forest && Id("questId") == BonusQuest) phases[0]["turnLimit"] = BonusTurns;
				questName ??= ForestQuests.Append(SpecialQuest).FirstOrDefault(q => forest && q.id == Id("questId")).name;
				// A tower floor's rescuer (partnerId) joins the party after the user's characters.
				other = others.FirstOrDefault(o => (int)o["id"] == Id("partnerId"));
				return With(("deck", path == "/coop/battle" ? CoopDeck(Field("myIndexes"), Field("partnerIndexes")) : other == null ? Charas() : new JsonArray(Chara(1), Chara(2), Chara(3), Friend(other)["chara"].DeepClone())), ("battle", new JsonObject { ["questId"] = Id("questId"), ["questName"] = path == "/eventtower/battle" ? TowerDungeon + " " + (Id("questId") - 100) : questName ?? "Forest 1",
					["dungeonName"] = path == "/coop/battle" ? MultiDungeon : path == "/eventtower/battle" ? TowerDungeon : forest && Id("questId") == SpecialQuest.id ? SpecialDungeon : "Forest", ["battle"] = phases, ["enemyModels"] = new JsonArray(),
					["questType"] = forest && Id("questId") == EscortQuest ? 1 : forest && Id("questId") == BonusQuest ? 2 : 0, ["bonusData"] = forest && Id("questId") == BonusQuest ? BonusData() : null,
					["playerOffsetResist"] = new JsonArray(), ["enemyOffsetResist"] = new JsonArray(),
					["sub"] = forest ? Sub(Id("questId"), false) : new JsonArray(), ["compReward"] = forest ? CompReward(Id("questId")) : new JsonArray() }), // the quest's sub quests, which the battle's info dialog shows
					("environment", new JsonObject { ["map"] = 1, ["modelName"] = "map_0001", ["version"] = 1,
						["mapSphere"] = new JsonObject { ["r"] = 20 } }),
					("parameterIndexPath", "param/ParameterIndex"), ("parameterIndexVersion", 1),
					("tutorialFlag", battleFlag), ("tutorials", new JsonArray()), ("eventToken", path == "/eventtower/battle" ? Field("token") : null),
					// A tower floor is fought against its boss (the list names each floor's); the last one ends the run. A new run has all its area points.
					("isBossStage", path == "/eventtower/battle"), ("maxStage", path == "/eventtower/battle" && Id("questId") - 100 == TowerFloors),
					("continuousPoint", path == "/eventtower/battle" ? AreaPoints(runTurns[Field("token")], runTurns[Field("token")]) : null),
					("continuousReward", path == "/eventtower/battle" ? new JsonObject { ["title"] = "Tower run", ["message"] = "Climb the floors within the run's turns.", ["items"] = new JsonArray(), ["equipments"] = new JsonArray(), ["elements"] = new JsonArray() } : null));
			case "/quest/enemyequipment": // each human enemy variation ("type_variation,variation|..."): the starter weapon, head and body
				return With(("enemyEquipmentList", new JsonArray(Field("enemies").Split('|').SelectMany(t => t.Split('_')[1].Split(',').Select(v => (JsonNode)new JsonObject { ["vn"] = int.Parse(v),
					["et"] = int.Parse(t.Split('_')[0]), ["w"] = "w_0001", ["wv"] = 1, ["h"] = "h_0001_m1", ["hv"] = 1, ["b"] = "b_0001_m1", ["bv"] = 1 })).ToArray())));
			case "/quest/result": case "/coop/result": case "/eventtower/result":
				// A battle's result comes as "clear,..." or "fail,..." in resultParam, encrypted as the
				// protocol does it; a clear earns the money and experience its phases' rewards name.
				bool clear = Field("result") == "clear" || (Field("resultParam").Length > 0 && Decrypt(Field("resultParam")).StartsWith("clear,"));
				// A tower floor's result names its stage, the floor its run's event token fought; a clear opens the next floor, which it offers.
				int towerStage, nextStage = 0;
				if (path == "/eventtower/result" && (!battles.TryGetValue(Field("eventToken"), out towerStage) || towerStage != Id("stageId"))) return Error(ERR_QUEST_NOT_EXIST_QUEST_DATA, "No such floor battle.");
				if (path == "/eventtower/result" && clear && Id("stageId") - 100 < TowerFloors) { nextStage = Id("stageId") + 1; towerFloor = Math.Max(towerFloor, nextStage - 100); }
				// A cleared floor spends its turns from the run's area points (the result's turn is what its turn limit leaves, which a floor does not set:
				// minus the turns it took); a floor lost or retired loses them all.
				int turnsBefore = path == "/eventtower/result" ? runTurns[Field("eventToken")] : 0;
				if (path == "/eventtower/result") runTurns[Field("eventToken")] = clear ? Math.Max(0, turnsBefore + Id("turn")) : 0;
				if (clear) { my["money"] = (int)my["money"] + 100; my["experience"] = (int)my["experience"] + 10; }
				// Reaching the level's required experience raises the level (its action and cost with it); the result names each requirement passed and the new one.
				var exps = new JsonArray();
				while ((int)my["experience"] >= (int)my["requiredExperience"])
				{
					if (exps.Count == 0) exps.Add((int)my["requiredExperience"]);
					my["lv"] = (int)my["lv"] + 1;
					my["maxAction"] = (int)my["maxAction"] + 1;
					my["maxCost"] = (int)my["maxCost"] + 2;
					my["requiredExperience"] = RequiredExperience((int)my["lv"]);
					exps.Add((int)my["requiredExperience"]);
				}
				// The sub quest's quest achieves it at its first clear; the reward of its sub quests goes into the present box.
				int subQuest;
				battles.TryGetValue(Field("token"), out subQuest);
				bool achieved = clear && path == "/quest/result" && subQuest == SubQuest && subAchieved.Add(subQuest);
				if (achieved) presents.Add(new JsonObject { ["id"] = "q" + subQuest, ["text"] = "Sub quest reward", ["createdAt"] = Now, ["type"] = 1, ["attributes"] = "5" });
				// A tower floor's first clear gives the event's reward, 5 gems.
				bool eventReward = path == "/eventtower/result" && clear && floorsRewarded.Add(Id("stageId"));
				if (eventReward) myExt["gold"] = (int)myExt["gold"] + 5;
				// QUEST2 is the user who cleared the quest lesson's quest.
				if (clear && path == "/quest/result" && (tutorialFlag & QUEST) != 0) tutorialFlag |= QUEST2;
				// A quest's first clear brings its gift, 10 gems, once, into the present box.
				int firstClear = 0;
				bool gift = clear && battles.TryGetValue(Field("token"), out firstClear) && cleared.Add(firstClear);
				if (gift) presents.Add(new JsonObject { ["id"] = "c" + firstClear, ["text"] = "First clear gift", ["createdAt"] = Now, ["type"] = 1, ["attributes"] = "10" });
				// A solo clear of the recipe quest drops the recipe's missing piece (its index); complete, the recipe's weapon is the user's.
				int recipeQuest;
				bool drop = clear && path == "/quest/result" && battles.TryGetValue(Field("token"), out recipeQuest) && recipeQuest == RecipeQuest && pieces.Add(2);
				if (drop) equipments.Add(Equipment("w_0004", 1, -1));
				// A co-op result offers to follow the lobby's other player, whom the user does not follow yet.
				JsonObject coopLobby = path == "/coop/result" ? MyLobby() : null;
				other = coopLobby == null ? null : others.FirstOrDefault(o => (int)o["id"] == (int)coopLobby[(int)coopLobby["userId"] == (int)my["id"] ? "partnerUserId" : "userId"] && !following.Contains((int)o["id"]));
				return With(("my", My()), ("getGold", 0), ("exps", exps), ("achievements", new JsonArray()), ("partner", other), ("canFollow", other != null),
					("reward", drop ? new JsonObject { ["money"] = 100, ["experience"] = 10, ["equipments"] = new JsonArray(), ["items"] = new JsonArray(), ["recipe"] = Recipe(), ["dropPieceNo"] = 1 }
						: new JsonObject { ["money"] = clear ? 100 : 0, ["experience"] = clear ? 10 : 0, ["equipments"] = new JsonArray(), ["items"] = new JsonArray() }),
					("eventRewards", eventReward ? new JsonArray(new JsonObject { ["title"] = "Tower " + (Id("stageId") - 100) + " cleared", ["message"] = "The tower's reward for its first clear.", ["gem"] = 5 }) : new JsonArray()),
					("sub", path == "/quest/result" ? Sub(subQuest, achieved) : new JsonArray()), ("compReward", path == "/quest/result" ? CompReward(subQuest) : new JsonArray()), ("tutorialFlag", tutorialFlag),
					("rewardItemType", gift ? 1 : 0), ("rewardItemAttributes", gift ? "10" : null),
					("clearCache", drop ? new JsonArray("Equipments", "Recipes") : new JsonArray()), // the caches of what the drop changed
					("nextStageId", nextStage), ("dispPanel", path == "/quest/result" ? 1 : 0), // a quest's result returns to its town on the quest menu (QUEST_MENU)
					("continuousPoint", path == "/eventtower/result" ? AreaPoints(turnsBefore, runTurns[Field("eventToken")]) : null));
			case "/quest/continue": case "/eventtower/continue": case "/coop/continue": // a gem revives the party (in co-op, the deciding client's)
				if ((int)myExt["gold"] < 1) return Error(ERR_GOLD_LACK_GOLD, "Not enough gems.");
				myExt["gold"] = (int)myExt["gold"] - 1;
				return With(("result", "SUCCESS"), ("myExt", MyExt()));
			case "/gacha/items":
				return With(("ft", false), ("si", List(gachas)));
			case "/eventtower/currentevent": // the tower event, held for a week, and its button's art
				return With(("eventId", 1), ("eventEndAt", Now + 7 * 86400), ("ebabp", "tower_button"), ("ebabv", 1));
			case "/eventtower/list":
				var floors = Enumerable.Range(1, TowerFloors).Select(n => (JsonNode)new JsonObject { ["bid"] = n, ["ssid"] = 100 + n, ["ss"] = n, ["isloc"] = n > towerFloor, ["iscur"] = n == towerFloor,
					["isclr"] = n < towerFloor, ["bi"] = "boss_" + n, ["biv"] = 1, ["rwd"] = new JsonArray(),
					["qst"] = new JsonObject { ["id"] = 100 + n, ["name"] = TowerDungeon + " " + n, ["requiredAction"] = 5 } });
				return With(("lst", new JsonArray(floors.ToArray())), ("bi", "tower_title"), ("biv", 1), ("ba", "tower_bg"), ("bav", 1), ("ca", "tower_clear"),
					("cav", 1), ("liab", "ListItemEventTowerStage"), ("liabv", 1), ("hnbp", "tower_help"), ("rnbp", "tower_ranking"), ("unit", "F"), ("maxStage", false), ("hid", 6), ("rid", 7));
			case "/user/loginbonus": // a day's first gives its bonus into the present box; the list runs from the day reached, the next due the next day
				Func<int, JsonObject> Bonus = n => { var (type, attributes, text) = LoginBonuses[n % LoginBonuses.Length];
					return new JsonObject { ["id"] = "lb" + (n + 1), ["text"] = text, ["createdAt"] = Now, ["type"] = type, ["attributes"] = attributes }; };
				JsonObject given = bonusDay == Now / 86400 ? null : Bonus(bonusDays++);
				bonusDay = Now / 86400;
				if (given != null) presents.Add(given);
				return With(("day", bonusDays), ("asset", new JsonArray("bg_loginbonus", "chara_loginbonus")), ("distributed", given == null ? new JsonArray() : new JsonArray(given.DeepClone())),
					("nextReward", (bonusDay + 1) * 86400), ("sd", Now), ("loginBonusList", new JsonArray(Enumerable.Range(bonusDays - 1, LoginBonuses.Length).Select(n => (JsonNode)Bonus(n)).ToArray())));
			case "/gacha/watch":
				return With(("success", true));
			case "/gacha/get":
				JsonObject gacha = gachas.FirstOrDefault(g => (int)g["id"] == Id("sId"));
				if (gacha == null) return Error(ERR_ITEM_NOT_EXIST, "No such gacha.");
				// The gacha lesson's draw (QUEST2 held, GACHA not) is free, and ends the lesson.
				bool lesson = (tutorialFlag & (QUEST2 | GACHA)) == QUEST2;
				// A retry (the token the last draw granted) redoes that draw for free: its pieces are taken back.
				bool retry = retryToken != null && Field("rt") == retryToken;
				if (!lesson && !retry && (int)myExt["gold"] < (int)gacha["pr"]) return Error(ERR_GACHA_DRAW_LACK_GOLD, "Not enough gems.");
				if (lesson) tutorialFlag |= GACHA; else if (!retry) myExt["gold"] = (int)myExt["gold"] - (int)gacha["pr"];
				if (retry) equipments.RemoveAll(retryDrawn.Contains);
				var drawn = Enumerable.Range(0, draws[Id("sId")]).Select(n => SlingWeapon()).ToList();
				equipments.AddRange(drawn);
				// A paid draw of a gacha offering a retry (its message) is granted one.
				retryToken = !lesson && !retry && gacha["retryMessage"] != null ? Guid.NewGuid().ToString("N") : null;
				retryDrawn = drawn;
				return With(("myExt", new JsonObject { ["myExt"] = MyExt() }), ("isPresent", false), ("equipments", List(drawn)), ("retryToken", retryToken));
			case "/gold/purchaseitemlist":
				return With(("goldItems", new JsonArray(new JsonObject { ["productId"] = "gem10", ["goldCount"] = 10, ["price"] = 0.99 })), ("myExt", MyExt()));
			case "/gold/canpurchase": // with the safety lock on, by its password
				if ((string)setting["safety"] == "on" && Field("safetyLockPassword") != safetyPassword) return Error(ERR_GOLD_SAFETY_LOCK_PASSWORD_IS_NOT_VALID, "The safety password is wrong.");
				return With(("result", "ok"));
			case "/gold/use": case "/gold/useaction": case "/gold/useextendbox":
				if ((int)myExt["gold"] < 1) return Error(ERR_GOLD_LACK_GOLD, "Not enough gems.");
				myExt["gold"] = (int)myExt["gold"] - 1;
				if (Field("type") == "extendbox" || path == "/gold/useextendbox") my["boxCount"] = (int)my["boxCount"] + 5; // the game's BOX_EXTEND_BOX_COUNT
				else my["action"] = my["maxAction"].DeepClone();
				return With(("my", My()), ("myext", MyExt()), ("myExt", MyExt()));
			case "/friend/list": case "/friend/followerlist": case "/friend/mutuallist":
				// The followed, the followers, or both.
				IEnumerable<JsonObject> shown = others.Where(o => (path != "/friend/followerlist" || FollowsMe((int)o["id"])) && (path == "/friend/followerlist" || following.Contains((int)o["id"]))
					&& (path != "/friend/mutuallist" || FollowsMe((int)o["id"])));
				return With(("friends", new JsonArray(shown.Select(o => (JsonNode)Friend(o)).ToArray())), ("page", 1), ("pages", 1),
					("followCount", following.Count), ("followerCount", others.Count(o => FollowsMe((int)o["id"]))), ("mutualCount", others.Count(o => (int)Friend(o)["followStatus"] == 2)));
			case "/friend/rescuerlist": // a tower floor's rescuers: every other user, the followed first
				return With(("friends", new JsonArray(others.OrderBy(o => !following.Contains((int)o["id"])).Select(o => (JsonNode)Friend(o)).ToArray())), ("page", 1), ("pages", 1));
			case "/friend/info": // five invitations a day, as the pub counts them
				return With(("followCount", following.Count), ("followerCount", others.Count(o => FollowsMe((int)o["id"]))), ("newFollowerCount", 0), ("canInviteCount", 5));
			case "/friend/search":
				other = others.FirstOrDefault(o => (string)o["inviteCode"] == Field("code"));
				if (other == null) return Error(ERR_FRIEND_NOT_EXIST_INVITE_CODE, "No user has this invite code.");
				return With(("user", other.DeepClone()), ("chara", Friend(other)["chara"].DeepClone()), ("isFollowing", following.Contains((int)other["id"])), ("isFollower", FollowsMe((int)other["id"])));
			case "/friend/follow": case "/friend/unfollow": case "/friend/deletefollower":
				if (!others.Any(o => (int)o["id"] == Id("id"))) return Error(ERR_FRIEND_NOT_EXIST_USER, "No such user.");
				if (path != "/friend/follow" && !(path == "/friend/deletefollower" ? FollowsMe(Id("id")) : following.Contains(Id("id")))) return Error(ERR_FRIEND_NOT_FOLLOW, "Not followed.");
				// A follower taken off no longer follows this user.
				if (path == "/friend/deletefollower") users.First(u => (int)u.my["id"] == Id("id")).following.Remove((int)my["id"]);
				else if (path == "/friend/follow") following.Add(Id("id")); else following.Remove(Id("id"));
				return With(("result", "ok"), ("my", My()));
			case "/message/send": case "/message/list":
				if (path == "/message/send")
					foreach (UserState to in users.Where(u => u == this || (int)u.my["id"] == Id("toUserId")))
						to.messages.Add(new JsonObject { ["id"] = to.messages.Count + 1, ["fromUserId"] = my["id"].DeepClone(), ["fromUserName"] = (string)my["name"],
							["toUserId"] = Id("toUserId"), ["body"] = Field("body"), ["createdAt"] = Now, ["showAt"] = Now });
				return With(("page", 1), ("pages", 1), ("messages", List(messages.Where(m => (int)m["fromUserId"] == Id("toUserId") || (int)m["toUserId"] == Id("toUserId")))));
			case "/present/list":
				return With(("page", 1), ("pages", 1), ("presents", List(presents)));
			case "/present/accept":
				var ids = Field("ids").Split(',');
				var taken = presents.Where(p => ids.Contains((string)p["id"])).ToList();
				if (taken.Count == 0) return Error(ERR_PRESENT_NOT_EXIST_PRESENT, "No such present.");
				presents.RemoveAll(taken.Contains);
				myExt["gold"] = (int)myExt["gold"] + taken.Where(p => (int)p["type"] == 1).Sum(p => int.Parse((string)p["attributes"]));
				my["money"] = (int)my["money"] + taken.Where(p => (int)p["type"] == 2).Sum(p => int.Parse((string)p["attributes"]));
				return With(("total", taken.Count), ("items", new JsonArray(taken.Select(p => (JsonNode)new JsonObject { ["id"] = (string)p["id"], ["status"] = 1, ["type"] = (int)p["type"] }).ToArray())));
			case "/coop/create":
				lobbies[(int)my["id"]] = new JsonObject { ["userId"] = my["id"].DeepClone(), ["isOwner"] = true, ["status"] = 0, ["questId"] = Id("questId"), ["iKey"] = Guid.NewGuid().ToString("N"),
					["expiredAt"] = Now + 600, ["wsHost"] = Environment.GetEnvironmentVariable("GAME_COOP_HOST") + "lobby/" + my["id"], ["ownerUser"] = Friend(new JsonObject { ["id"] = my["id"].DeepClone(), ["name"] = (string)my["name"], ["lv"] = (int)my["lv"] }),
					// A lobby by location keeps its owner's place and its reach, the request's near (in kilometres).
					["isNear"] = Id("near") > 0, ["near"] = Id("near"), ["lat"] = Degrees("lat"), ["lon"] = Degrees("lon") };
				return With(("userLobby", lobbies[(int)my["id"]].DeepClone()));
			case "/coop/search":
				return With(("lobbies", new JsonArray(lobbies.Values.Where(l => Id("questId") == 0 || (int)l["questId"] == Id("questId")).Select(l => l.DeepClone()).ToArray())));
			case "/coop/searchnear": // the quest's lobbies by location whose reach holds the searcher's place
				return With(("lobbies", new JsonArray(lobbies.Values.Where(l => (int)l["questId"] == Id("questId") && (bool)l["isNear"]
					&& Kilometres((double)l["lat"], (double)l["lon"], Degrees("lat"), Degrees("lon")) <= (int)l["near"]).Select(l => l.DeepClone()).ToArray())));
			case "/friend/mutualinvite": // to a mutual follower, by the lobby's key
				UserState invited = users.FirstOrDefault(u => (int)u.my["id"] == Id("toUserId"));
				if (invited == null || !following.Contains(Id("toUserId")) || !FollowsMe(Id("toUserId"))) return Error(ERR_FRIEND_NOT_FOLLOW, "Not a mutual follower.");
				if ((string)MyLobby()?["iKey"] != Field("lbt")) return Error(ERR_COOP_SEARCH_NOT_FOUND_LOBBY, "The lobby is gone.");
				invited.coopInvite = new JsonObject { ["lobbyToken"] = Field("lbt"), ["name"] = (string)my["name"], ["requiredTicket"] = 0, ["ticket"] = 0 };
				return With(("result", "ok"));
			case "/coop/apply": case "/coop/find/": // a lobby found by its owner, or by the key of an invitation
				JsonObject lobby = path == "/coop/find/" ? lobbies.Values.FirstOrDefault(l => (string)l["iKey"] == Field("lobbyToken")) : lobbies.GetValueOrDefault(Id("targetUserId"));
				if (lobby == null) return Error(ERR_COOP_SEARCH_NOT_FOUND_LOBBY, "The lobby is gone.");
				lobby["guestUser"] = Friend(new JsonObject { ["id"] = my["id"].DeepClone(), ["name"] = (string)my["name"], ["lv"] = (int)my["lv"] });
				lobby["partnerUserId"] = my["id"].DeepClone();
				if (path == "/coop/find/") coopInvite = null;
				return With(("userLobby", LobbyView(lobby)));
			case "/coop/cancelhost": case "/coop/cancelguest":
				lobbies.Remove((int)my["id"]);
				return With(("result", "ok"), ("charas", Charas()));
			case "/coop/update": // this user's view of its lobby, which a waiting lobby asks for each minute
				lobby = MyLobby();
				if (lobby == null) return Error(ERR_COOP_SEARCH_NOT_FOUND_LOBBY, "The lobby is gone.");
				return With(("userLobby", LobbyView(lobby)));
			case "/coop/charas": // the two users' characters (each picks a MAIN and a SUB) and this user's view of its lobby
				lobby = MyLobby();
				if (lobby == null) return Error(ERR_COOP_SEARCH_NOT_FOUND_LOBBY, "The lobby is gone.");
				return With(("ownerCharas", CharasOf(lobby["userId"])), ("guestCharas", CharasOf(lobby["partnerUserId"])), ("userLobby", LobbyView(lobby)));
			case "/register/createslingshotaccount": // the account transfer's mail and password, which log the user in on another device
				mail = Field("email");
				password = Field("password");
				secretQuestion = Field("secretQuestionType");
				secretAnswer = Field("secretQuestionAnswer");
				myExt["isAdvancedUser"] = true;
				myExt["advancedUserMail"] = mail;
				return With(("result", "ok"), ("myExt", MyExt()));
			case "/advanced/changepassword": // the mail account's password, by the current one
				if (Field("currentPassword") != password) return Error(ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_PASSWORD, "The current password is wrong.");
				if (Field("newPassword").Length < 6) return Error(ERR_ADVANCED_CHANGE_PASSWORD_TOO_SHORT, "The password is too short.");
				if (Field("newPassword") != Field("newPasswordConfirm")) return Error(ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_NEW_PASSWORD_CONFIRM, "The passwords differ.");
				password = Field("newPassword");
				return With(("result", "ok"), ("myExt", MyExt()));
			case "/advanced/changesecretquestion": // the mail account's secret question (1 to 4) and its answer
				if (Id("secretQuestionType") < 1 || Id("secretQuestionType") > 4) return Error(ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_SELECTED, "No question.");
				if (Field("secretQuestionAnswer").Length == 0) return Error(ERR_ADVANCED_CHANGE_SECRET_QUESTION_NOT_INPUTED_SECRET_ANSWER, "No answer.");
				secretQuestion = Field("secretQuestionType");
				secretAnswer = Field("secretQuestionAnswer");
				return With(("result", "ok"), ("myExt", MyExt()));
			case "/register/creategoogleaccount": // the device's Google account, which logs the user in on another device holding it
				if (users.Any(u => u != this && u.googleAccount == Field("account"))) return Error(REGISTER_GOOGLE_ACCOUNT_CREATING_ALREADY_REGISTERED_MSG, "The account is registered.");
				googleAccount = Field("account");
				googleKey = Field("accountKey");
				myExt["isAdvancedUserGoogle"] = true;
				myExt["advancedUserMail"] = googleAccount;
				return With(("result", "ok"), ("myExt", MyExt()));
			case "/advanced/setgooglepassword": // the Google account's password: first set, or changed by the current one
				if (googlePassword != null && Field("currentPassword") != googlePassword) return Error(ERR_ADVANCED_CHANGE_PASSWORD_DIFFERENT_PASSWORD, "The current password is wrong.");
				if (Field("newPassword").Length < 6) return Error(ERR_ADVANCED_GOOGLE_ACCOUNT_CHANGE_PASSWORD_TOO_SHORT, "The password is too short.");
				if (Field("newPassword") != Field("newPasswordConfirm")) return Error(ERR_ADVANCED_GOOGLE_ACCOUNT_PASSWORD_CONFIRM_DIFFERENT, "The passwords differ.");
				googlePassword = Field("newPassword");
				myExt["isSetGooglePassword"] = true;
				return With(("result", "ok"), ("myExt", MyExt()));
			case "/register/authgoogle":
			case "/register/authslingshot": // reached by the user whose mail and password they are (Transfers)
				return With(("result", "ok"));
			case "/serial/list": case "/serial/input": // one campaign (picked by its id) whose code gives a present of 10 gems, once
				var campaign = new JsonObject { ["id"] = 1, ["name"] = "Welcome campaign", ["endDate"] = Now + 86400 * 30 };
				if (path == "/serial/input" && (Id("id") != (int)campaign["id"] || Field("code") != "WELCOME")) return Error(SERIAL_CODE_IS_INVALID, "This code is not valid.");
				if (path == "/serial/input" && !serialsUsed.Add(Field("code"))) return Error(SERIAL_CODE_IS_ALREADY_USED, "This code was used.");
				if (path == "/serial/input") presents.Add(new JsonObject { ["id"] = "s1", ["text"] = "Welcome campaign", ["createdAt"] = Now, ["type"] = 1, ["attributes"] = "10" });
				return With(("serials", new JsonArray(campaign)));
			default:
				return With(("result", "ok"), ("my", My()), ("myExt", MyExt()));
			}
		}
	}
}
