// Part of the API server stand-in: one registered user's data kept in memory, and each route's answer
// built from it and the other users' in the shape the game's model of that route reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed class UserState
	{
		// Error numbers as the game's ErrorCode (Message.error_msg) counts them.
		public const int ERR_GOLD_LACK_GOLD = 12, ERR_EQUIPMENT_NOT_EXIST = 18, ERR_FRIEND_NOT_EXIST_USER = 44,
			ERR_FRIEND_NOT_FOLLOW = 47, ERR_FRIEND_NOT_EXIST_INVITE_CODE = 50, ERR_QUEST_LACK_ACTION = 80,
			ERR_QUEST_NOT_EXIST = 89, SERIAL_CODE_IS_INVALID = 109, ERR_COOP_SEARCH_NOT_FOUND_LOBBY = 151,
			ERR_PRESENT_NOT_EXIST_PRESENT = 169;

		/// The main monster of every quest, as the game numbers its kinds (the slime).
		public const int QuestMonster = 202;

		public static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
		public readonly string Token = Guid.NewGuid().ToString("N");

		readonly JsonObject my, myExt, setting;
		readonly List<JsonObject> equipments = new List<JsonObject>(), items = new List<JsonObject>(), presents = new List<JsonObject>(), messages = new List<JsonObject>();
		readonly List<JsonObject> friends = new List<JsonObject>();
		readonly List<UserState> users;
		readonly HashSet<int> following = new HashSet<int>();
		readonly Dictionary<int, JsonObject> lobbies;
		int tutorialFlag, nextId = 100;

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
			my = new JsonObject { ["id"] = id, ["name"] = "Player", ["lv"] = 1, ["experience"] = 0, ["requiredExperience"] = 100,
				["action"] = 20, ["maxAction"] = 20, ["refActionAt"] = Now, ["recoveryMin"] = 5, ["ticketNum"] = 3, ["maxTicket"] = 3,
				["refTicketAt"] = Now, ["boxCount"] = 100, ["money"] = 5000, ["friendPoint"] = 0, ["maxFollowCnt"] = 30,
				["maxFollowerCnt"] = 30, ["maxCost"] = 60, ["appeal"] = "", ["language"] = "en", ["locale"] = "en",
				["updatingLastPlayInterval"] = 300 };
			myExt = new JsonObject { ["gold"] = 50, ["friCnt"] = 0, ["inviteCode"] = "PLAYER" + id, ["customInviteCode"] = "" };
			setting = new JsonObject { ["bgm"] = "on", ["sound"] = "on", ["stopper"] = "off", ["safety"] = "off",
				["autorotation"] = "off", ["highquality"] = "on" };
			string[][] starters = { new[] { "w_0001", "1" }, new[] { "h_0001_%s", "2" }, new[] { "b_0001_%s", "3" }, new[] { "ac_0001", "4" } };
			foreach (string[] s in starters) equipments.Add(Equipment(s[0], int.Parse(s[1]), 1));
			items.Add(new JsonObject { ["id"] = 1, ["name"] = "Potion", ["count"] = 3, ["rarity"] = 1, ["material"] = 0, ["price"] = 10, ["model"] = "i_0001" });
			presents.Add(new JsonObject { ["id"] = "p1", ["text"] = "Welcome gift", ["createdAt"] = Now, ["type"] = 1, ["attributes"] = "{}" });
			messages.Add(new JsonObject { ["id"] = 1, ["fromUserId"] = 2, ["fromUserName"] = "Friend2", ["toUserId"] = 1, ["body"] = "Hello", ["createdAt"] = Now, ["showAt"] = Now });
			for (int i = 2; i <= 3; i++)
				friends.Add(new JsonObject { ["id"] = i, ["name"] = "Friend" + i, ["lv"] = i * 5, ["appeal"] = "", ["lastLoginAt"] = Now, ["inviteCode"] = "FRIEND" + i });
		}

		JsonObject Equipment(string model, int position, int chara)
		{
			return new JsonObject { ["id"] = nextId++, ["equipmentId"] = nextId, ["name"] = model, ["model"] = model, ["position"] = position,
				["type"] = position, ["level"] = 1, ["maxLevel"] = 20, ["atk"] = 100, ["def"] = 50, ["hp"] = 300, ["rarity"] = 1, ["material"] = 1,
				["cost"] = 5, ["desc"] = "A " + model + ".", ["equipCharaId"] = chara, ["skills"] = new JsonArray(), ["items"] = new JsonArray(),
				["evolveMaterials"] = new JsonArray() };
		}

		public static JsonObject Error(int code, string message)
		{
			return new JsonObject { ["error"] = new JsonArray(code.ToString(), message) };
		}

		static JsonArray List(IEnumerable<JsonObject> list)
		{
			return new JsonArray(list.Select(o => (JsonNode)o.DeepClone()).ToArray());
		}

		JsonObject Chara()
		{
			Func<int, JsonNode> part = p => equipments.First(e => (int)e["equipCharaId"] == 1 && (int)e["position"] == p).DeepClone();
			return new JsonObject { ["id"] = 1, ["charaId"] = 1, ["leader"] = true, ["name"] = (string)my["name"],
				["avatar"] = new JsonObject { ["face"] = "m1", ["eye"] = 1 }, ["synergy"] = new JsonObject { ["material"] = 1, ["count"] = 0 },
				["weapon"] = part(1), ["head"] = part(2), ["body"] = part(3), ["accessory"] = part(4),
				["cost"] = Enumerable.Range(1, 3).Sum(p => (int)part(p)["cost"]), ["maxCost"] = my["maxCost"].DeepClone(), ["skills"] = new JsonArray() };
		}

		/// The user's three characters, one for each of a lobby's slots: the leader and two more in the same equipment.
		JsonArray Charas()
		{
			return new JsonArray(Enumerable.Range(1, 3).Select(id => { JsonObject c = Chara(); c["id"] = id; c["charaId"] = id; c["leader"] = id == 1; return (JsonNode)c; }).ToArray());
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
			f["followStatus"] = following.Contains((int)other["id"]) ? 1 : 0;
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

		JsonNode My() { return my.DeepClone(); }
		JsonNode MyExt() { return myExt.DeepClone(); }

		public JsonObject Handle(string path, Dictionary<string, string> f)
		{
			string Field(string key) { string v; return f.TryGetValue(key, out v) ? v : ""; }
			int Id(string key) { int v; return int.TryParse(Field(key), out v) ? v : 0; }
			JsonObject other;
			int questAt = path.IndexOf("/questId/");
			if (questAt > 0) { f["questId"] = path.Substring(questAt + 9); path = path.Substring(0, questAt); }
			switch (path)
			{
			case "/user/create":
				if (Field("name").Length > 0) my["name"] = Field("name");
				return With(("my", My()));
			case "/user/login":
				return With(("my", My()), ("myext", MyExt()), ("charas", new JsonArray(Chara())), ("equipments", List(equipments)),
					("items", List(items)), ("consumables", new JsonArray()), ("tips", new JsonArray()), ("setting", setting.DeepClone()),
					("tutorialFlag", tutorialFlag), ("downloadAssetList", new JsonArray()), ("synergyRate", new JsonArray()),
					("compoRates", new JsonArray()), ("synergyCombinations", new JsonArray()), ("achievements", new JsonArray()),
					("loadTips", new JsonArray()), ("faceId", 1), ("bladeAttackRate", new JsonObject()));
			case "/user/my": case "/user/updatecomment": case "/ticket/recover":
				if (path == "/user/updatecomment") my["appeal"] = Field("comment");
				return With(("my", My()), ("success", true));
			case "/user/myext":
				return With(("myExt", MyExt()));
			case "/user/home":
				return With(("my", My()), ("myExt", MyExt()), ("charas", new JsonArray(Chara())), ("count", presents.Count),
					("tutorialFlag", tutorialFlag), ("btnBnrs", new JsonArray()), ("canMultiPlay", true));
			case "/user/updatetutorialflag":
				tutorialFlag |= Id("flag");
				return With(("tutorialFlag", tutorialFlag));
			case "/user/assetlist":
				return With(("downloadAssetList", new JsonArray()));
			case "/user/status":
				other = others.FirstOrDefault(o => (int)o["id"] == Id("id"));
				return other == null ? Error(ERR_FRIEND_NOT_EXIST_USER, "No such user.") : With(("status", Friend(other)));
			case "/chara/list":
				return With(("charas", new JsonArray(Chara())));
			case "/equipment/list":
				return With(("equipments", List(equipments)), ("synergyRate", new JsonArray()), ("compoRates", new JsonArray()),
					("synergyCombinations", new JsonArray()));
			case "/equipment/detail": case "/equipment/favorite":
				JsonObject equipment = equipments.FirstOrDefault(e => (int)e["id"] == Id("id"));
				if (equipment == null) return Error(ERR_EQUIPMENT_NOT_EXIST, "No such equipment.");
				if (path == "/equipment/favorite") equipment["favoriteStatus"] = Id("status");
				return With(("equip", equipment.DeepClone()), ("result", "ok"));
			case "/item/list":
				return With(("items", List(items)));
			case "/recipe/list": // one recipe being collected: one of its two pieces is held
				return With(("recipes", new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "Recipe1", ["category"] = 0, ["baseModel"] = "re_base00", ["pieceModel"] = "re_piece00", ["pieceTexture"] = "re_stone00",
					["pieces"] = new JsonArray(new JsonObject { ["id"] = 1, ["no"] = 1, ["isHaving"] = true }, new JsonObject { ["id"] = 2, ["no"] = 2 }) })));
			case "/element/list": case "/element/categorylist":
				return With(("recipes", new JsonArray()), ("elements", new JsonArray()), ("categories", new JsonArray()));
			case "/usersetting/my": case "/usersetting/replace":
				foreach (string key in new[] { "bgm", "sound", "stopper", "safety", "autorotation", "highquality" })
					if (f.ContainsKey(key)) setting[key] = f[key];
				return With(("setting", setting.DeepClone()), ("result", "ok"));
			case "/quest/normallist": case "/quest/speciallist":
				var quest = new JsonObject { ["id"] = 1, ["name"] = "Forest 1", ["requiredAction"] = 5, ["phaseCount"] = 3,
					["enableFlag"] = true, ["desc"] = "", ["sub"] = new JsonArray(), ["compReward"] = new JsonArray() };
				return With(("dungeons", new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "Forest", ["balloons"] = new JsonArray(),
					["quests"] = new JsonArray(quest) })));
			case "/quest/dungeonlist":
				return With(("dungeonids", new JsonArray(1)), ("specialFlag", false), ("questName", "Forest"));
			case "/quest/multilist": // one multi dungeon with one quest, played in a lobby
				return With(("dungeons", new JsonArray(new JsonObject { ["id"] = 1, ["name"] = "Colosseum", ["quests"] = new JsonArray(new JsonObject { ["id"] = 1,
					["name"] = "Colosseum 1", ["requiredAction"] = 5, ["phaseCount"] = 1, ["enableFlag"] = true, ["desc"] = "", ["sub"] = new JsonArray(), ["compReward"] = new JsonArray() }) })));
			case "/quest/friendlist":
				return With(("friends", new JsonArray(others.Where(o => following.Contains((int)o["id"])).Select(o => (JsonNode)Friend(o)).ToArray())),
					("strangers", new JsonArray(others.Where(o => !following.Contains((int)o["id"])).Select(o => (JsonNode)Friend(o)).ToArray())));
			case "/quest/battle": case "/coop/battle":
				if ((int)my["action"] < 5) return Error(ERR_QUEST_LACK_ACTION, "Not enough action points.");
				my["action"] = (int)my["action"] - 5;
				// One phase of the quest's main monster (the game's CHARA_TYPE number), its layout
				// and rewards, on one map; the layouts are in the parameter index asset.
				var phase = new JsonObject { ["phaseId"] = 1, ["mainEnemy"] = QuestMonster, ["layoutNo"] = Id("questId"), ["no"] = 1,
					["level"] = 1, ["reward"] = new JsonObject { ["money"] = 100, ["experience"] = 10, ["items"] = new JsonArray(), ["equipment"] = new JsonObject { ["model"] = "" } } };
				return With(("deck", new JsonArray(Chara())), ("battle", new JsonObject { ["questId"] = Id("questId"), ["questName"] = "Forest 1",
					["dungeonName"] = "Forest", ["battle"] = new JsonArray(phase), ["enemyModels"] = new JsonArray(),
					["playerOffsetResist"] = new JsonArray(), ["enemyOffsetResist"] = new JsonArray() }),
					("environment", new JsonObject { ["map"] = 1, ["modelName"] = "map_0001", ["version"] = 1,
						["mapSphere"] = new JsonObject { ["r"] = 20 } }),
					("parameterIndexPath", "param/ParameterIndex"), ("parameterIndexVersion", 1),
					("tutorialFlag", tutorialFlag), ("tutorials", new JsonArray()));
			case "/quest/enemyequipment": // each human enemy variation ("type_variation,variation|..."): the starter weapon, head and body
				return With(("enemyEquipmentList", new JsonArray(Field("enemies").Split('|').SelectMany(t => t.Split('_')[1].Split(',').Select(v => (JsonNode)new JsonObject { ["vn"] = int.Parse(v),
					["et"] = int.Parse(t.Split('_')[0]), ["w"] = "w_0001", ["wv"] = 1, ["h"] = "h_0001_m1", ["hv"] = 1, ["b"] = "b_0001_m1", ["bv"] = 1 })).ToArray())));
			case "/quest/result": case "/coop/result":
				if (Field("result") == "clear") { my["money"] = (int)my["money"] + 100; my["experience"] = (int)my["experience"] + 10; }
				bool clear = Field("result") == "clear";
				return With(("my", My()), ("getGold", 0), ("exps", new JsonArray()), ("achievements", new JsonArray()),
					("reward", new JsonObject { ["money"] = clear ? 100 : 0, ["experience"] = clear ? 10 : 0, ["equipments"] = new JsonArray(), ["items"] = new JsonArray() }),
					("eventRewards", new JsonArray()), ("tutorialFlag", tutorialFlag));
			case "/gacha/items":
				return With(("ft", false), ("si", new JsonArray(new JsonObject { ["id"] = 1, ["nm"] = "Basic gacha", ["pr"] = 5, ["sAt"] = Now, ["eAt"] = Now + 86400,
					["eqs"] = new JsonArray(Equipment("w_0002", 1, 0)), ["reqs"] = new JsonArray(Equipment("w_0002", 1, 0)), ["ifa"] = new JsonArray(),
					["ap"] = "GachaShowCase", ["av"] = 1, ["sap"] = "GachaSlimeHige", ["sav"] = 1, ["cap"] = "GachaDisplayCar", ["cav"] = 1 })));
			case "/eventtower/list":
				var floors = Enumerable.Range(1, 2).Select(n => (JsonNode)new JsonObject { ["bid"] = n, ["ssid"] = n, ["ss"] = n, ["isloc"] = n > 1, ["iscur"] = n == 1,
					["isclr"] = false, ["bi"] = "boss_" + n, ["biv"] = 1, ["rwd"] = new JsonArray(),
					["qst"] = new JsonObject { ["id"] = 100 + n, ["name"] = "Tower " + n, ["requiredAction"] = 5 } });
				return With(("lst", new JsonArray(floors.ToArray())), ("bi", "tower_title"), ("biv", 1), ("ba", "tower_bg"), ("bav", 1), ("ca", "tower_clear"),
					("cav", 1), ("liab", "ListItemEventTowerStage"), ("liabv", 1), ("hnbp", "tower_help"), ("rnbp", "tower_ranking"), ("unit", "F"), ("maxStage", false), ("hid", 6), ("rid", 7));
			case "/user/loginbonus":
				return With(("day", 1), ("asset", new JsonArray("bg_loginbonus", "chara_loginbonus")), ("distributed", new JsonArray()), ("nextReward", 0),
					("loginBonusList", new JsonArray(new JsonObject { ["id"] = "lb1", ["text"] = "Day 1: 5 gems", ["createdAt"] = Now, ["type"] = 1, ["attributes"] = "{}" })));
			case "/gacha/watch":
				return With(("success", true));
			case "/gacha/get":
				if ((int)myExt["gold"] < 5) return Error(ERR_GOLD_LACK_GOLD, "Not enough gems.");
				myExt["gold"] = (int)myExt["gold"] - 5;
				equipments.Add(Equipment("w_0002", 1, 0));
				return With(("myExt", new JsonObject { ["myExt"] = MyExt() }), ("isPresent", false), ("equipments", new JsonArray(equipments.Last().DeepClone())));
			case "/gold/purchaseitemlist":
				return With(("goldItems", new JsonArray(new JsonObject { ["productId"] = "gem10", ["goldCount"] = 10, ["price"] = 0.99 })), ("myExt", MyExt()));
			case "/gold/canpurchase":
				return With(("result", "ok"));
			case "/gold/use": case "/gold/useaction": case "/gold/useextendbox":
				if ((int)myExt["gold"] < 1) return Error(ERR_GOLD_LACK_GOLD, "Not enough gems.");
				myExt["gold"] = (int)myExt["gold"] - 1;
				my["action"] = my["maxAction"].DeepClone();
				return With(("my", My()), ("myext", MyExt()), ("myExt", MyExt()));
			case "/friend/list": case "/friend/followerlist": case "/friend/mutuallist":
				IEnumerable<JsonObject> shown = path == "/friend/list" ? others.Where(o => following.Contains((int)o["id"])) : others;
				return With(("friends", new JsonArray(shown.Select(o => (JsonNode)Friend(o)).ToArray())), ("page", 1), ("pages", 1),
					("followCount", following.Count), ("followerCount", others.Count), ("mutualCount", following.Count));
			case "/friend/info":
				return With(("followCount", following.Count), ("followerCount", others.Count), ("newFollowerCount", 0));
			case "/friend/search":
				other = others.FirstOrDefault(o => (string)o["inviteCode"] == Field("code"));
				if (other == null) return Error(ERR_FRIEND_NOT_EXIST_INVITE_CODE, "No user has this invite code.");
				return With(("user", other.DeepClone()), ("chara", Chara()), ("isFollowing", following.Contains((int)other["id"])), ("isFollower", true));
			case "/friend/follow": case "/friend/unfollow": case "/friend/deletefollower":
				if (!others.Any(o => (int)o["id"] == Id("id"))) return Error(ERR_FRIEND_NOT_EXIST_USER, "No such user.");
				if (path != "/friend/follow" && !following.Contains(Id("id"))) return Error(ERR_FRIEND_NOT_FOLLOW, "Not followed.");
				if (path == "/friend/follow") following.Add(Id("id")); else following.Remove(Id("id"));
				return With(("result", "ok"), ("my", My()));
			case "/message/send": case "/message/list":
				if (path == "/message/send") messages.Add(new JsonObject { ["id"] = messages.Count + 1, ["fromUserId"] = my["id"].DeepClone(), ["fromUserName"] = (string)my["name"],
					["toUserId"] = Id("toUserId"), ["body"] = Field("body"), ["createdAt"] = Now, ["showAt"] = Now });
				return With(("page", 1), ("pages", 1), ("messages", List(messages.Where(m => (int)m["fromUserId"] == Id("toUserId") || (int)m["toUserId"] == Id("toUserId")))));
			case "/present/list":
				return With(("page", 1), ("pages", 1), ("presents", List(presents)));
			case "/present/accept":
				var ids = Field("ids").Split(',');
				var taken = presents.Where(p => ids.Contains((string)p["id"])).ToList();
				if (taken.Count == 0) return Error(ERR_PRESENT_NOT_EXIST_PRESENT, "No such present.");
				presents.RemoveAll(taken.Contains);
				myExt["gold"] = (int)myExt["gold"] + 5 * taken.Count;
				return With(("total", taken.Count), ("items", new JsonArray(taken.Select(p => (JsonNode)new JsonObject { ["id"] = (string)p["id"], ["status"] = 1, ["type"] = (int)p["type"] }).ToArray())));
			case "/coop/create":
				lobbies[(int)my["id"]] = new JsonObject { ["userId"] = my["id"].DeepClone(), ["isOwner"] = true, ["status"] = 0, ["questId"] = Id("questId"),
					["expiredAt"] = Now + 600, ["wsHost"] = Environment.GetEnvironmentVariable("GAME_COOP_HOST") + "lobby/" + my["id"], ["ownerUser"] = Friend(new JsonObject { ["id"] = my["id"].DeepClone(), ["name"] = (string)my["name"], ["lv"] = (int)my["lv"] }) };
				return With(("userLobby", lobbies[(int)my["id"]].DeepClone()));
			case "/coop/search": case "/coop/searchnear":
				return With(("lobbies", new JsonArray(lobbies.Values.Where(l => Id("questId") == 0 || (int)l["questId"] == Id("questId")).Select(l => l.DeepClone()).ToArray())));
			case "/coop/apply":
				if (!lobbies.ContainsKey(Id("targetUserId"))) return Error(ERR_COOP_SEARCH_NOT_FOUND_LOBBY, "The lobby is gone.");
				JsonObject lobby = lobbies[Id("targetUserId")];
				lobby["guestUser"] = Friend(new JsonObject { ["id"] = my["id"].DeepClone(), ["name"] = (string)my["name"], ["lv"] = (int)my["lv"] });
				lobby["partnerUserId"] = my["id"].DeepClone();
				return With(("userLobby", LobbyView(lobby)));
			case "/coop/cancelhost": case "/coop/cancelguest":
				lobbies.Remove((int)my["id"]);
				return With(("result", "ok"), ("charas", new JsonArray(Chara())));
			case "/coop/charas": // the two users' characters (each picks a MAIN and a SUB) and this user's view of its lobby
				lobby = lobbies.Values.FirstOrDefault(l => (int)l["userId"] == (int)my["id"] || (int?)l["partnerUserId"] == (int)my["id"]);
				if (lobby == null) return Error(ERR_COOP_SEARCH_NOT_FOUND_LOBBY, "The lobby is gone.");
				Func<JsonNode, JsonArray> charas = id => users.FirstOrDefault(u => (int)u.my["id"] == (int?)id)?.Charas() ?? new JsonArray();
				return With(("ownerCharas", charas(lobby["userId"])), ("guestCharas", charas(lobby["partnerUserId"])), ("userLobby", LobbyView(lobby)));
			case "/serial/list":
				return With(("serials", new JsonArray()));
			case "/serial/input":
				return Error(SERIAL_CODE_IS_INVALID, "This code is not valid.");
			default:
				return With(("result", "ok"), ("my", My()), ("myExt", MyExt()));
			}
		}
	}
}
