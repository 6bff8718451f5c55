// The start: what the UI scene's prefabs carry beside their class's fields (child objects and
// companion components that the code finds by name or type), given to the engine stand-in's
// placeholders. No prefab files are written.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

public static class UIPrefabs
{
	public static void Register()
	{
		// A text helper with no key shows the text the code gives.
		Rule("TextMeshHelper", c => { if (string.IsNullOrEmpty(((TextMeshHelper)c).KeyString)) ((TextMeshHelper)c).IsDynamic = true; });
		// A text colour tween sits on the text mesh it colours.
		Rule("TextMeshColorTween", c => { if (c.GetComponent<TextMesh>() != null) SceneBuilder.Set(c, "textMesh", c.GetComponent<TextMesh>()); });
		// A colour tweener's named colours, shown, hidden and initial (the names its callers play).
		Rule("ToggleColorTweener", c => {
			var colors = new ToggleColorTweener.NamedColors();
			SceneBuilder.Set(colors, "list", new[] { new ToggleColorTweener.NamedColor { name = "Show", color = Color.white }, new ToggleColorTweener.NamedColor { name = "Hide", color = Color.clear },
				new ToggleColorTweener.NamedColor { name = "Initial", color = Color.clear } });
			SceneBuilder.Set(c, "colors", colors);
		});
		// What the code asks of an object field, that object's prefab carries: a locator's prefab
		// the class its instance is asked for, any object the components it is asked for (the UI
		// scene's prefabs; a character's own parts are described by Prefabs). A locator's instance
		// asked for several classes is one prefab carrying them all.
		Rule("*", c => {
			var located = new HashSet<object>();
			foreach (KeyValuePair<FieldInfo, Type> asked in Asked(c.GetType()))
			{
				object value = asked.Key.GetValue(c);
				GameObject go = value is Component ? ((Component)value).gameObject : value as GameObject;
				if (go == null || asked.Value.IsAbstract) continue;
				if (instanceAsks.Contains(asked) && !located.Add(value)) Placeholder.Assets(() => SceneBuilder.Get<GameObject>(value, "prefab").Companion(asked.Value));
				else if (instanceAsks.Contains(asked)) SceneBuilder.Set(value, "prefab", Resources.Load(asked.Value.Name, typeof(GameObject)));
				else go.Companion(asked.Value);
			}
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null && c.GetComponent<CharacterBase>() == null; t = t.BaseType)
				if (selfAsks.ContainsKey(t))
					foreach (Type own in selfAsks[t]) c.gameObject.Companion(own);
			// A list item creator adds its items to the helper of the scroll view its holder shows them in.
			object[] held = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Select(f => f.GetValue(c)).ToArray();
			EX2D_ScrollView view = held.OfType<EX2D_ScrollView>().FirstOrDefault();
			foreach (Component creator in held.OfType<Component>().Where(h => view != null && Creates(h.GetType())))
				SceneBuilder.Set(creator, "m_Helper", view.Helper);
			// A toggle with no targets holds a target for each name the game's code sets on it, a
			// child of that name (a sub quest icon's "Active" and "Deactive").
			foreach (KeyValuePair<FieldInfo, List<string>> toggled in Toggled().Where(t => t.Key.DeclaringType.IsInstanceOfType(c)))
			{
				var toggle = (ToggleActiveObject)toggled.Key.GetValue(c);
				object targets = toggle == null ? null : SceneBuilder.Get<object>(toggle, "targets");
				var list = targets == null ? null : SceneBuilder.Get<System.Collections.IList>(targets, "list");
				if (list == null || list.Count > 0) continue;
				foreach (string name in toggled.Value.Distinct())
				{
					object target = Activator.CreateInstance(list.GetType().GetGenericArguments()[0], true);
					SceneBuilder.Set(target, "name", name);
					SceneBuilder.Set(target, "obj", Children(toggle, name));
					list.Add(target);
				}
			}
		});
		// A screen whose class handles the device's back key (overrides OnEscape) takes it.
		// A screen the game shows apart from the GUI stack, which passes the touches from screen to
		// screen, stands off it (its close would pop another): one shown by Open (the footer, Google's
		// dialog, the lesson's talk) and the first panel (the movie); so do the parts a screen shows
		// beside itself (its header, title, face and model): the game opens them with their screen
		// and closes them apart from it, and the header takes touches while its owner does. A screen
		// on the stack takes the touches from below it, in a battle the field's too (its input block).
		Rule("EX2D_GUIController", c => {
			if (c.GetType().GetMethod("OnEscape", Type.EmptyTypes).DeclaringType != typeof(EX2D_GUIController)) ((EX2D_GUIController)c).BackKeyEnabled = true;
			if (new[] { "Menu_Header", "Menu_Title", "Menu_Face", "Menu_Model" }.Contains(c.GetType().Name) || OffStack(c.GetType())) SceneBuilder.Set(c, "m_UsingGUIStack", false);
			else ((EX2D_GUIController)c).needInputBlockInGame = true;
		});
		// The header's menu turns with the screen and holds a button for each the header's handler tells apart.
		Rule("HeaderMenu", c => {
			Companion<PositionOrientationHandler>(c.gameObject);
			foreach (string name in new[] { "MenuOpenButton", "MenuCloseButton", "MailButton", "OtherButton", "PubButton", "HelpButton", "InfoButton", "StaminaButton" })
				Children(c, name).Companion<EX2D_Button>();
		});
		// A scroll view helper sits on its scroll view; its list item creator is optional (none).
		Rule("EX2D_ScrollView_Helper", c => { Companion<EX2D_ScrollView>(c.gameObject); SceneBuilder.Set(c, "listItemCreator", null); });
		// A result's sub quest icon appears and moves (the places and colours its class names): its tweeners hold them.
		Rule("ResultSubQuest", c => {
			var colors = SceneBuilder.Get<ToggleColorTweener.NamedColors>(SceneBuilder.Get<ToggleColorTweener>(c, "m_IconColorTweener"), "colors");
			foreach (string name in new[] { "ICON_APPEAR", "ICON_MOVED" }.Select(f => SceneBuilder.Get<string>(c, f)))
			{
				Place(SceneBuilder.Get<ToggleTransformTweener>(c, "m_IconTransTweener"), name);
				SceneBuilder.Set(colors, "list", SceneBuilder.Get<ToggleColorTweener.NamedColor[]>(colors, "list").Concat(new[] { new ToggleColorTweener.NamedColor { name = name, color = Color.white } }).ToArray());
			}
		});
		// A present icon's coin and gem, shown in a battle's result, are sprites.
		Rule("UIPresentIconUS", c => { foreach (GameObject icon in new[] { ((UIPresentIconUS)c).m_Coin, ((UIPresentIconUS)c).m_Gem }) icon.Companion<exSprite>(); });
		// A text scroller sits on a text mesh, whose material its shadow takes.
		Placeholder.Carries["TextMeshScroller"] = new[] { typeof(TextMesh) };
		// An equipment plate's name scrolls (its scroller sits on the name's text mesh).
		Rule("EquipmentSelectionPlate", c => SceneBuilder.Set(Companion<TextMeshScroller>(((EquipmentSelectionPlate)c).TextEquipmentName.gameObject), "m_Text", ((EquipmentSelectionPlate)c).TextEquipmentName));
		// Each setting's switch: the on and off halves, active and not, each a button; and the cache's.
		Rule("Menu_Config", c => {
			foreach (string name in new[] { "ButtonBgm", "ButtonSound", "ButtonStopper", "ButtonSafety", "ButtonRotation", "ButtonQuality" })
				foreach (string half in new[] { "ActiveOn", "DeactiveOn", "ActiveOff", "DeactiveOff" })
					Children(c, "ConfigSwitchesParent/ConfigSwitches/" + name + "/" + half).Companion<EX2D_Button>();
			// The cache's button, which the handler knows by its parent's name.
			Children(c, "ConfigSwitchesParent/ButtonCache/Button").Companion<EX2D_Button>();
		});
		// The login bonus's day items are buttons.
		Rule("ListItemDailyBonus", c => { Companion<BoxCollider>(c.gameObject); Companion<EX2D_Button>(c.gameObject); });
		// An equipment item's frames and backgrounds, one for each rarity.
		Rule("ListItemEquipment", c => {
			foreach (exSpriteAnimClip clip in new[] { ((ListItemEquipment)c).BorderPattern, ((ListItemEquipment)c).BackgroundPattern })
				while (clip != null && clip.frameInfos.Count < 10) clip.frameInfos.Add(new exSpriteAnimClip.FrameInfo { index = clip.frameInfos.Count });
		});
		// The shop's item places (the menus' and the battle's), each a locator of a shop item.
		foreach (string shop in new[] { "Menu_Shop", "Menu_ShopInGame" })
			Rule(shop, c => {
				var places = SceneBuilder.Get<List<PrefabLocator>>(c, "ListItemShopList");
				for (int i = places.Count; i < 3; i++)
				{
					var locator = Children(c, "ListItemShop" + i).Companion<PrefabLocator>();
					SceneBuilder.Set(locator, "prefab", Resources.Load("ListItemShop", typeof(GameObject)));
					places.Add(locator);
					locator.gameObject.SetActive(false);
				}
			});
		// The character change's looks: a Next and Prev pair for each of eye, gender and face (the button's
		// alias), and the name plate, a keyboard showing the name.
		Rule("Menu_EquipmentChange", c => {
			foreach (string look in new[] { "eye", "gender", "face" })
				foreach (string arrow in new[] { "Next", "Prev" }) Children(c, look + "/" + arrow).Companion<EX2D_Button>().AliasName = look;
			GameObject plate = Children(c, "NamePlate");
			SceneBuilder.Get<TextMesh>(c, "TextCharaName").transform.SetParent(plate.transform, false);
			plate.Companion<EX2D_Button>();
			plate.Companion<Keyboard>();
		});
		// Disintegration's places of the pieces picked, one for each piece it takes.
		Rule("Menu_DisintMulti", c => {
			var places = SceneBuilder.Get<List<Transform>>(c, "m_BaseItemLocatorList");
			for (int i = places.Count; i < SceneBuilder.Get<int>(c, "m_SelectMaxCount"); i++) places.Add(Children(c, "ListItemLocators/Locator" + i).transform);
		});
		// The friend list's item is a character item.
		Rule("Menu_Friend", c => SceneBuilder.Set(c, "m_ListItemPrefab", Resources.Load("ListItemCharacter", typeof(GameObject))));
		// A character model part (body "b_0001_m1", head "h_0001_f1", the leader making's "h_m1_0000_01_0")
		// is a skinned mesh, in every scene; a recipe's piece model ("re_piece00") a mesh for its piece, in every scene.
		Rule("GameObject", c => {
			if (System.Text.RegularExpressions.Regex.IsMatch(c.name, "^[bh]_([mf][0-9]_)?[0-9]+_")) Children(c, "mesh").Companion<SkinnedMeshRenderer>().sharedMesh = new Mesh();
			if (c.name.StartsWith("re_piece")) Children(c, "piece").Companion<MeshRenderer>();
			// The transformable glove's model plays its transformation (Trans, TransLoop, Untrans) on
			// an animator of its own child (the weapon's own animator is taken off as it is worn).
			if (c.name == "w_g_0004") Companion<WeaponTransAnimator>(c.gameObject);
			// A piece won (re_piece00_01) arrives by its animation.
			if (System.Text.RegularExpressions.Regex.IsMatch(c.name, "^re_piece[0-9]+_[0-9]+$")) Companion<Animation>(c.gameObject);
			// The menus' tutorial arrow turns with the screen and bobs its sprite; its frame is a border.
			if (c.name == "UITutArrow") { Companion<PositionOrientationHandler>(c.gameObject); Companion<RotationOrientationHandler>(c.gameObject); Children(c, "ArrowSprite"); }
			if (c.name == "UITutFrame") Children(c, "FrameSprite").Companion<exSpriteBorder>();
		});
		// A UI player generates its character, on a skeleton with a head, where its thumbnail's
		// camera looks from, and an animator for its motions; the thumbnail creator shoots through its camera.
		Rule("UIPlayer", c => {
			GameObject skeleton = SceneBuilder.Get<GameObject>(Companion<CharacterGenerator>(c.gameObject), "m_SkeletonPrefab");
			Children(skeleton.transform, "chr_null/Hips/Spine/Spine1/Spine2/Head");
			Companion<Animator>(skeleton);
		});
		Placeholder.Carries["ThumbnailCreator"] = new[] { typeof(Camera) };
		// The quest banner is touched through its collider; the thumbnail creator is its prefab; the
		// party confirmation has a place for each of three characters, named as the menu's handler
		// reads them, where a party button (a button) stands; the tower's and special quests' buttons and the map friend's
		// locator, whose button the menu enables, are named as the handler reads them.
		Rule("Menu_Quest", c => {
			SceneBuilder.Get<GameObject>(c, "m_EventTowerButton").Companion<EX2D_Button>().name = "EventTowerStart";
			SceneBuilder.Get<GameObject>(c, "m_SpecialButton").Companion<EX2D_Button>().name = "SpecialQuestStart";
			SceneBuilder.Get<ListItemCharacterConfirm>(c, "m_FriendLocator").gameObject.Companion<EX2D_Button>().name = "MapFriend";
			Companion<BoxCollider>(((Menu_Quest)c).BannerLocator);
			((Menu_Quest)c).ThumbnailCreator = (GameObject)Resources.Load("ThumbnailCreator", typeof(GameObject));
			SceneBuilder.Set(c, "m_ConfirmPlayers_Locator", new[] { "Player1", "Player2", "Player3" }.Select(n => Children(((Menu_Quest)c).m_Confirm.transform, n).transform).ToArray());
		});
		Placeholder.Carries["QuestPartyConfirmSelectButton"] = new[] { typeof(BoxCollider), typeof(EX2D_Button) };
		// A button is touched through its collider.
		Rule("EX2D_Button", c => Companion<BoxCollider>(c.gameObject));
		// The emote panel's buttons, one for each message the emote handler has a text for (12 to 23),
		// each with its text, wrapped to its width.
		Rule("Menu_EmoteSelect", c => {
			EX2D_Button[] emotes = Enumerable.Range(0, 12).Select(i => Children(c, "EmoteButton" + i).Companion<EX2D_Button>()).ToArray();
			SceneBuilder.Set(c, "emoteButtons", emotes);
			SceneBuilder.Set(c, "emoteTexts", emotes.Select(b => { Children(b, "Text").Companion<TextWordWrapper>(); return Children(b, "Text").Companion<TextMesh>(); }).ToArray());
		});
		// The monster's info takes touches on the GUI layer and closes by a touch anywhere: its close
		// button covers the screen.
		Rule("Menu_Libra", c => {
			GameObject close = Children(c, "Close_Button");
			close.layer = LayerMask.NameToLayer("GUI");
			close.Companion<EX2D_Button>();
			close.Companion<BoxCollider>().size = new Vector3(10000, 10000, 0);
			((Menu_Libra)c).GUILayerMask = 1 << close.layer;
		});
		// Home's buttons.
		Rule("Menu_Home", c => {
			foreach (FieldInfo f in typeof(Menu_Home).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name.StartsWith("m_Button") && f.FieldType == typeof(GameObject)))
				((GameObject)f.GetValue(c))?.Companion<EX2D_Button>();
			Companion<BoxCollider>(((Menu_Home)c).BannerLocator); // the banner is touched through its collider
			// Each button is named as Home's button handler tells them apart.
			foreach (string[] button in new[] { new[] { "m_ButtonQuest", "QuestButton" }, new[] { "m_ButtonGacha", "GachaButton" }, new[] { "m_ButtonEquip", "SoubiButton" },
				new[] { "m_ButtonShop", "ShopButton" }, new[] { "m_ButtonCoop", "CoopButton" }, new[] { "m_ButtonBattleInvite", "BattleInviteButton" } })
				SceneBuilder.Get<GameObject>(c, button[0]).name = button[1];
			// The login bonus's time (and the day's icon put beside it) stands on its button.
			((Menu_Home)c).m_TextLoginBonusTime.transform.SetParent(Children(c, "ButtonLoginBonus").Companion<EX2D_Button>().transform, false);
		});
		// A keyboard shows its text on a text mesh below it, and keeps as many characters as the
		// longest text the game takes (a mail address).
		Rule("Keyboard", c => {
			((Keyboard)c).info.text_length_max = Menu_Advanced.MAILADDRESS_MAX_LEN;
			if (c.GetComponentsInChildren<TextMesh>(true).Length == 0) Children(c, "Text").Companion<TextMesh>();
		});
		// A select is a button on its frame, whose list's item is a button: a sprite with its text; its
		// items stand under it (a handler tells a select's items apart by their parent's name).
		Rule("EX2D_Select", c => {
			SceneBuilder.Set(c, "ListGroup", c.gameObject);
			Companion<EX2D_Button>(c.gameObject);
			Companion<exSpriteBorder>(c.gameObject);
			GameObject item = SceneBuilder.Get<GameObject>(c, "ListItem");
			Companion<EX2D_Button>(item);
			Companion<exSprite>(item);
			Children(item.transform, "Text").Companion<TextMesh>();
		});
		// A notification badge's tween plays its "Scale" event; the login bonus's images are quads.
		Rule("NotificationBadge", c => SceneBuilder.Get<ToggleTransformTweener>(c, "tween").gameObject.Companion<iTweenEvent>().tweenName = "Scale");
		Rule("Menu_LoginBonus", c => { foreach (string image in new[] { "m_EventCharacterPrefabs", "m_BackgroundImgPrefab" }) SceneBuilder.Get<GameObject>(c, image).Companion<MeshRenderer>(); });
		// One animator controller for each weapon type: a player's motions with it.
		Rule("CharacterManager", c => SceneBuilder.Set(c, "m_WeaponAnimatorController",
			Enumerable.Range(0, (int)WeaponParameter.TYPE.MAX_NUM).Select(i => BattleScene.PlayerMotions((WeaponParameter.TYPE)i)).ToArray()));
		// A gacha showcase's parts, found by name below its display objects' root.
		Rule("GachaShowCase", c => {
			Transform root = SceneBuilder.Get<GameObject>(c, "displayObjectsRoot").transform;
			Children(root, "GachaEquipmentListDisplay").Companion<GachaEquipmentListDisplay>();
			Children(root, "TextOwnGemValue").Companion<TextMesh>();
			Children(root, "ButtonTween").Companion<ToggleTransformTweener>();
			foreach (string name in new[] { "EquipmentListPart", "ButtonViewAll_bg", "ButtonViewAll_close" }) Children(root, name).Companion<ToggleColorTweener>();
			foreach (string name in new[] { "ButtonNextEqiupment", "ButtonCosmoGacha", "ButtonViewAll" }) Children(root, name).Companion<EX2D_Button>();
		});
		// The gacha's retry button stands on its retry part, shown only with a retry.
		Rule("Menu_Gacha", c => Children(SceneBuilder.Get<GachaRetryUIPart>(c, "m_RetryUIPart"), "ButtonRetry").Companion<EX2D_Button>());
		// The co-op select's create button stands on its lobby page (a quest picked), and the creating
		// dialog's buttons on the dialog, each shown only with its page or dialog.
		Rule("Menu_LobbySelect", c => {
			Children(((Menu_LobbySelect)c).m_LobbySelect.transform, "ButtonCreateLobby").Companion<EX2D_Button>();
			foreach (string name in new[] { "ButtonCreateLobbyFriend", "ButtonCreateLobbyLocation", "ButtonCreateLobbyNonLocation", "LobbyCreateDialogButtonClose" })
				Children(SceneBuilder.Get<GameObject>(c, "m_LobbyCreatingDialog").transform, name).Companion<EX2D_Button>();
		});
		// The gacha's car shows its car and its camera, each a clone of its prefab with its motions.
		Rule("GachaDisplayCar", c => { foreach (string name in new[] { "gacha_car00(Clone)", "UI_car_camera(Clone)" }) Children(c, name).Companion<Animation>(); });
		// A rarity icon changes its shader.
		Placeholder.Carries["UIRarityIcon"] = new[] { typeof(MeshRenderer), typeof(ShaderChanger) };
		// The gacha's slime shows its treasure box's clone with its motions.
		Rule("GachaSlimeHige", c => Children(c, "gacha_treasurebox01(Clone)").Companion<Animation>());
		// The world assets (world/worlddata_NN) are the quest map's world parts: the first
		// area's has three towns round the globe, each the place of the dungeon of its id, with
		// the bundle of its pictures.
		Placeholder.FolderTypes["world"] = typeof(UIWorldPartsParam);
		((UIWorldPartsParam)Resources.Load("world/worlddata_01")).TownList = Enumerable.Range(1, 3).Select(id => new UIQuestTown {
			m_Id = id, m_LocalPos = Quaternion.Euler(0, 40 * id, 0) * new Vector3(0, 0, -100), m_TextureName = "town_" + id.ToString("D2"), m_SpriteSize = new Vector2(64, 64),
			m_PartsParam = Town("town_" + id.ToString("D2")), DefaultEarthRotate = new Vector3(0, -40 * id, 0) }).ToList();
		// The quest map's dungeon button is a dungeon button; the town's balloons stand beside the
		// map, below the quest menu, which takes their presses.
		Rule("QuestMapController", c => {
			SceneBuilder.Set(c, "m_ButtonDungeonPrefab", Resources.Load("QuestButtonDungeon", typeof(GameObject)));
			if (c.transform.parent != null) SceneBuilder.Get<Transform>(c, "m_BalloonLocatorRoot").SetParent(c.transform.parent, false);
		});
		// A quest balloon is a button with an icon group for each state (open, all cleared).
		Rule("QuestBalloonController", c => SceneBuilder.Set(c, "m_ListItemBalloonPrefab", Resources.Load("ListItemQuestBalloon", typeof(GameObject))));
		Placeholder.Carries["ListItemQuestBalloon"] = new[] { typeof(BoxCollider), typeof(EX2D_Button) };
		Rule("ListItemQuestBalloon", c => SceneBuilder.Set(c, "m_IconList", new[] { "Open", "Clear" }.Select((name, id) =>
			new ListItemQuestBalloon.IconGroup { name = name, id = id, m_Grp = Children(c, name) }).ToList()));
		// The quest list dialog's description, which the quest menu moves aside for the party.
		Rule("QuestListDialog", c => Children(c, "Description"));
		// A text mesh draws through a mesh renderer; a sprite shows an element of an atlas.
		Placeholder.Carries["TextMesh"] = new[] { typeof(MeshRenderer) };
		Rule("exSprite", c => { if (((exSprite)c).atlas == null) ((exSprite)c).atlas = ScriptableObject.CreateInstance<exAtlas>(); });
		// An element equip item is a button; the equipment selection windows' first item and text
		// play their "Attraction" tween.
		Placeholder.Carries["ListItemEquipElement"] = new[] { typeof(BoxCollider), typeof(EX2D_Button) };
		// An evolve item is a button showing its base and target pieces, each an equipment item; an
		// element item is a button.
		Placeholder.Carries["ListItemShinkaEquipment"] = Placeholder.Carries["ListItemShinkaElement"] = new[] { typeof(BoxCollider), typeof(EX2D_Button) };
		// An element category item is a button, its button field its own (the press handler asks the button for the item).
		Placeholder.Carries["ListItemElementCategory"] = new[] { typeof(BoxCollider), typeof(EX2D_Button) };
		Rule("ListItemElementCategory", c => {
			UnityEngine.Object.DestroyImmediate(SceneBuilder.Get<EX2D_Button>(c, "m_Button").gameObject);
			SceneBuilder.Set(c, "m_Button", c.GetComponent<EX2D_Button>());
		});
		// The enhance materials' list shows a row of items the size its items take (85 by 135), its
		// size (480 by 135) set by its size handler, which its copies keep.
		Rule("ItemsScrollView", c => {
			var view = SceneBuilder.Get<EX2D_ScrollView>(c, "scrollView");
			var size = Companion<ScrollViewSizeOrientationHandler>(view.gameObject);
			SceneBuilder.Set(size, "scrollView", view);
			size.landscapeSize = size.portraitSize = new Vector2(480, 135);
			SceneBuilder.Set(view.Helper, "m_ItemWidth", 85);
			SceneBuilder.Set(view.Helper, "m_ItemHeight", 135);
		});
		// The enhance scale's three plates, each a locator of a plate on a body of its own.
		Rule("GouseiItemSelectionScale", c => {
			SceneBuilder.Set(c, "scalePlateLocators", Enumerable.Range(0, 3).Select(i => {
				var locator = Children(c, "Plate" + i).Companion<PrefabLocator>();
				SceneBuilder.Set(locator, "prefab", Resources.Load("GouseiItemScalePlate", typeof(GameObject)));
				return locator;
			}).ToArray());
			SceneBuilder.Set(c, "scalePlateRigidbodies", Enumerable.Range(0, 3).Select(i => Children(c, "Plate" + i).Companion<Rigidbody>()).ToArray());
		});
		// A material shot onto the scale is a locator of its item material's model.
		Rule("GouseiPhysicalItemMaterial", c => SceneBuilder.Set(c.GetComponent<PrefabLocator>(), "prefab", Resources.Load("ItemMaterial", typeof(GameObject))));
		// The shaker's bottle and its cap have an "Appear" place, its camera a "Normal" one, each where it stands.
		Rule("GouseiBottleAnimationPlayer", c => { foreach (string f in new[] { "bottleAppearingAnimationTween", "bottleCapAnimationTween" }) Place(SceneBuilder.Get<ToggleTransformTweener>(c, f), "Appear"); });
		Rule("Menu_GouseiShaker", c => Place(Companion<ToggleTransformTweener>(SceneBuilder.Get<Camera>(c, "perspectiveCamera").gameObject), "Normal"));
		// The bottle drops its materials from a place inside it; a magic powder flies on a body.
		Rule("GouseiItemShakeBottle", c => SceneBuilder.Set(c, "itemSpawningPosition", new[] { Children(c, "ItemSpawningPosition").transform }));
		Placeholder.Carries["GouseiMagicalPowder"] = new[] { typeof(Rigidbody) };
		// The enhance result's parts found by name: the experience gained, the level and its MAX mark, the piece's symbol.
		Rule("Menu_GouseiMain", c => {
			var main = (Menu_GouseiMain)c;
			foreach (GameObject exp in new[] { main.GoseiResult_Exp, main.GoseiResult_SkillExp }) Children(exp.transform, "ExpNum").Companion<CountUpExSpriteFont>();
			foreach (GameObject level in new[] { main.GoseiResult_Level, main.GoseiResult_SkillLevel }) { Children(level.transform, "LevelMax"); Children(level.transform, "LevelNum").Companion<exSpriteFont>(); }
			Children(main.GoseiResult_Menu.transform, "Symbol").Companion<exSprite>();
		});
		// The recipe detail's two layouts (plain and the piece won's), each with the parts it finds by
		// name; its advice window turns with the screen, and its place is touched (to show and hide the
		// hint) through its collider named UIAdviceWindowLocator, which the detail's touch looks for, a
		// unit before the detail's parts (as a list's items stand before it); its completion dialog; its
		// loading indicator is drawn.
		Rule("Menu_RecipeDetail", c => {
			foreach (string layout in new[] { "m_rootTypeNormal", "m_rootTypeEffect" })
			{
				Transform root = SceneBuilder.Get<GameObject>(c, layout).transform;
				Children(root, "ButtonClose", "CompleteInfo/Img");
				foreach (string text in new[] { "CompleteInfo/text", "CompleteInfo/text/TotalText", "CompleteInfo/text/UpText", "Background/TitleLocator/TextTitle", "Background/TitleLocator/TextEquip" })
					Children(root, text).Companion<TextMesh>();
				Children(root, "Background/TitleLocator/TextEquip").Companion<TextWordWrapper>();
			}
			GameObject advice = SceneBuilder.Get<PrefabLocator>(c, "_uIAdviceCharacterWindowLocator").gameObject;
			advice.Companion<ScaleOrientationHandler>();
			advice.Companion<BoxCollider>().center = Vector3.back;
			advice.name = "UIAdviceWindowLocator";
			SceneBuilder.Get<GameObject>(c, "m_CompDialog").Companion<RecipeCompDialog>();
			SceneBuilder.Get<GameObject>(c, "m_LoadingIndicator").Companion<MeshRenderer>();
		});
		// A rotating animation's prefab plays its clip and tells when it ends.
		Rule("RotateAnimationPlayer", c => Placeholder.Assets(() => {
			var animation = SceneBuilder.Get<Animation>(c, "animationPrefab");
			if (animation.clip == null) animation.clip = new AnimationClip { name = animation.name };
			animation.gameObject.Companion<AnimationClipEventHandler>();
		}));
		// Enhance's plus sign plays its "Appear" tween.
		Rule("Menu_Kyoka", c => Companion<iTweenEvent>(SceneBuilder.Get<exSprite>(c, "plusSprite").gameObject).tweenName = "Appear");
		// The evolutions' material places (the equipment's and the element's), each a locator of a
		// material item, which shows its material as an equipment item.
		foreach (string evolution in new[] { "Menu_Shinka", "Menu_ElementKyoka" })
			Rule(evolution, c => {
				if (SceneBuilder.Get<PrefabLocator[]>(c, "_listItemShinkaItemLocators").Length == 0)
					SceneBuilder.Set(c, "_listItemShinkaItemLocators", Enumerable.Range(0, 3).Select(i => Locator(c, "ListItemShinkaItem" + i, "ListItemShinkaItem")).ToArray());
			});
		Rule("ListItemShinkaItem", c => SceneBuilder.Set(SceneBuilder.Get<PrefabLocator>(c, "_listItemEquipmentLocator"), "prefab", Resources.Load("ListItemEquipment", typeof(GameObject))));
		Rule("ListItemShinkaEquipment", c => {
			foreach (string locator in new[] { "baseListItemEquipmentLocator", "targetListItemEquipmentLocator" })
				SceneBuilder.Set(SceneBuilder.Get<PrefabLocator>(c, locator), "prefab", Resources.Load("ListItemEquipment", typeof(GameObject)));
		});
		foreach (string window in new[] { "SingleEquipmentSelectionWindow", "EquipPowerupWindow" })
			Rule(window, c => {
				foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name.EndsWith("ItemEquipmentLocator") || f.Name == "textSelectBaseMessage"))
					((Component)f.GetValue(c)).gameObject.Companion<iTweenEvent>().tweenName = "Attraction";
				// Enhance's base plate goes by the name its lesson presses (BaseListItemEquipment).
				if (c is EquipPowerupWindow) foreach (string locator in new[] { "listItemEquipmentLocator", "firstItemEquipmentLocator" })
					SceneBuilder.Set(SceneBuilder.Get<PrefabLocator>(c, locator), "m_AssignNameHeader", "Base");
			});
		// A quest list item is a button; its material icon sits in a group of its own, shown or hidden.
		Placeholder.Carries["ListItemQuest"] = new[] { typeof(BoxCollider), typeof(EX2D_Button) };
		// So is a lobby list item (its button is touched through its collider).
		Placeholder.Carries["ListItemLobby"] = new[] { typeof(BoxCollider), typeof(EX2D_Button) };
		// Its near icon, hidden, shows on a lobby by location.
		Rule("ListItemLobby", c => Children(c, "IconNear").SetActive(false));
		Rule("ListItemQuest", c => SceneBuilder.Get<Component>(c, "m_IconMaterial").transform.SetParent(Children(c, "MaterialGroup").transform, false));
		// The lobby's background is drawn; a character select window has a slot for each of a
		// side's three characters and a count icon for each pick (MAIN and SUB).
		Rule("Menu_Lobby", c => Companion<MeshRenderer>(SceneBuilder.Get<GameObject>(c, "m_Background")));
		// The black background the lobby fades to is a sprite.
		Placeholder.NamedClasses["BlackBg"] = "exSprite";
		Rule("LobbyRegularSelectWindow", c => {
			SceneBuilder.Set(c, "_characterSelectButtonLocators", Enumerable.Range(0, 3).Select(i => Locator(c, "CharacterSelectButton" + i, "LobbyCharacterSelectButton")).ToArray());
			SceneBuilder.Set(c, "_lobbySelectCountIconLocators", Enumerable.Range(0, 2).Select(i => Locator(c, "SelectCountIcon" + i, "LobbySelectCountIcon")).ToArray());
		});
		// A transform tweener with no places holds "Initial" and "Show", and each place that the game
		// classes it stands below play (the equipment screen's "Right" and "Left"), all where its object stands.
		Rule("ToggleTransformTweener", c => {
			if (SceneBuilder.Get<Array>(c, "transforms").Length == 0)
				foreach (string place in new[] { "Initial", "Show" }.Concat(c.gameObject.GetComponentsInParent(typeof(MonoBehaviour), true).SelectMany(p => Played(p.GetType()))).Distinct())
					Place((ToggleTransformTweener)c, place);
		});
		// The pub's comment field is a keyboard and a button; the chat room's message field is a button.
		Rule("Menu_Pub", c => { Children(c, "KeyboardMessage").Companion<Keyboard>(); Children(c, "KeyboardMessage").Companion<EX2D_Button>(); });
		Rule("Menu_ChatRoom", c => SceneBuilder.Get<Keyboard>(c, "m_KeyboardMessage").gameObject.Companion<EX2D_Button>());
		// The equipment list's tabs: an enabled and a disabled button for each view it switches
		// between (its equipment and its recipes), bound by their place in the lists.
		Rule("ListView_Tab", c => {
			int views = Enum.GetValues(typeof(Menu_EquipmentList).GetNestedType("EQUIPLIST_VIEW", BindingFlags.NonPublic)).Cast<int>().Count(v => v >= 0);
			foreach (string list in new[] { "m_EnableList", "m_DesableList" })
				if (SceneBuilder.Get<List<EX2D_Button>>(c, list).Count == 0)
					SceneBuilder.Get<List<EX2D_Button>>(c, list).AddRange(Enumerable.Range(0, views).Select(i => Children(c, list.Substring(2) + i).Companion<EX2D_Button>()));
		});
		// The recipe list's scroll view turns with the screen: it spans the screen (the menus' 800 by 450
		// in landscape) at its centre, as many lines as its items fit across.
		Rule("Recipe_ScrollView", c => {
			var turns = Companion<ScrollViewOrientationHandler>(((Recipe_ScrollView)c).scrollView.gameObject);
			turns.LandscapeSize = turns.PortraitSize = Vector2.one;
			turns.SetPosition(Vector2.one / 2, Vector2.one / 2);
			turns.Root = null;
		});
		// A recipe item is touched through its collider named RecipeModel, which the recipe list's touch looks for.
		Rule("ListItemRecipe", c => Children(c, "RecipeModel").Companion<BoxCollider>());
		// The footer's two buttons and the start and end points of its tips.
		Rule("Menu_Footer", c => { Children(c, "FooterBackground/LocatorStart", "FooterBackground/LocatorEnd"); foreach (string b in Menu_Footer.DEFAULT_BUTTON_NAME) Children(c, b).Companion<EX2D_Button>(); });
	}

	/// A town's parts: the bundle of its pictures and the place of its balloon.
	static UITownPartsParam Town(string bundle)
	{
		var town = ScriptableObject.CreateInstance<UITownPartsParam>();
		town.TargetBundlePath = bundle;
		town.BalloonPosList.Add(new UITownPartsParam.BalloonPos());
		return town;
	}

	static List<KeyValuePair<FieldInfo, Type>> asks;
	static HashSet<KeyValuePair<FieldInfo, Type>> instanceAsks;
	static Dictionary<Type, HashSet<Type>> selfAsks;

	/// The components the game's code asks of the type's object fields (field.GetComponent<T>(),
	/// locator.GetInstance<T>(), field.camera, field.collider, field.renderer: a mesh renderer), found once in the game's code.
	static IEnumerable<KeyValuePair<FieldInfo, Type>> Asked(Type owner)
	{
		if (asks == null)
		{
			asks = new List<KeyValuePair<FieldInfo, Type>>();
			instanceAsks = new HashSet<KeyValuePair<FieldInfo, Type>>();
			selfAsks = new Dictionary<Type, HashSet<Type>>();
			foreach (Type type in typeof(PrefabLocator).Assembly.GetTypes())
				foreach (MethodBase m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					byte[] il = null;
					try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { }
					for (int i = 0; il != null && i + 10 <= il.Length; i++)
					{
						if (il[i] == 0x02 && (il[i + 1] == 0x6F || il[i + 1] == 0x28) && UsedAtOnce(il, i + 6)) SelfAsk(type, m, BitConverter.ToInt32(il, i + 2)); // ldarg.0, then call(virt)
						if (il[i] == 0x02 && (il[i + 1] == 0x6F || il[i + 1] == 0x28) && i + 11 <= il.Length && (il[i + 6] == 0x6F || il[i + 6] == 0x28) && UsedAtOnce(il, i + 11)) PropertyAsk(m, BitConverter.ToInt32(il, i + 2), BitConverter.ToInt32(il, i + 7)); // ldarg.0, a getter, then call(virt)
						if (il[i] == 0x02 && (il[i + 1] == 0x6F || il[i + 1] == 0x28) && i + 16 <= il.Length && il[i + 6] == 0x6F && il[i + 11] == 0x6F && GameObjectOf(m, BitConverter.ToInt32(il, i + 7)) && UsedAtOnce(il, i + 16)) PropertyAsk(m, BitConverter.ToInt32(il, i + 2), BitConverter.ToInt32(il, i + 12)); // ldarg.0, a getter, its gameObject, then callvirt
						if (il[i] != 0x7B || (il[i + 5] != 0x6F && il[i + 5] != 0x28)) continue; // ldfld, then call(virt)
						try
						{
							FieldInfo field = m.Module.ResolveField(BitConverter.ToInt32(il, i + 1));
							var call = m.Module.ResolveMethod(BitConverter.ToInt32(il, i + 6)) as MethodInfo;
							if (call == null || (call.Name != "get_camera" && ((call.Name != "get_collider" && call.Name != "get_renderer") || !UsedAtOnce(il, i + 10)) && (!call.IsGenericMethod || (call.Name != "GetInstance" && (call.Name != "GetComponent" || !(UsedAtOnce(il, i + 10) || KeptForALambda(m, il, i + 10))))))) continue;
							// An answer tested at once (the engine object's bool conversion: whether a wolf's soul's model is still tweening) is optional.
							if (i + 15 <= il.Length && il[i + 10] == 0x28 && m.Module.ResolveMethod(BitConverter.ToInt32(il, i + 11)).Name == "op_Implicit") continue;
							var ask = new KeyValuePair<FieldInfo, Type>(field, call.IsGenericMethod ? call.GetGenericArguments()[0] : call.Name == "get_collider" ? typeof(BoxCollider) : call.Name == "get_renderer" ? typeof(MeshRenderer) : typeof(Camera));
							if (!typeof(Component).IsAssignableFrom(ask.Value) || asks.Contains(ask)) continue;
							asks.Add(ask);
							if (call.Name == "GetInstance") instanceAsks.Add(ask);
						}
						catch (Exception) { }
					}
				}
		}
		return asks.Where(a => a.Key.DeclaringType.IsAssignableFrom(owner));
	}

	/// An answer that is not compared with null at once (ldnull: whether a dialog's tween still runs),
	/// nor kept to be checked for null first (stloc, ldloc, then ldnull, a branch or an operator call)
	/// or further on (its local loaded, then ldnull or a branch) nor kept in a field: what is asked so
	/// is not optional.
	static bool UsedAtOnce(byte[] il, int next)
	{
		if (next >= il.Length || il[next] == 0x7D || il[next] == 0x14) return false;
		int load = il[next] >= 0x0A && il[next] <= 0x0D ? next + 1 : il[next] == 0x13 ? next + 2 : -1;
		if (load < 0) return true;
		int test = load < il.Length && il[load] >= 0x06 && il[load] <= 0x09 ? load + 1 : load < il.Length && il[load] == 0x11 ? load + 2 : -1;
		if (test >= 0 && test < il.Length && (il[test] == 0x14 || il[test] == 0x28 || il[test] == 0x2C || il[test] == 0x2D || il[test] == 0x39 || il[test] == 0x3A)) return false;
		int local = il[next] == 0x13 ? il[next + 1] : il[next] - 0x0A;
		for (int i = load, loaded = -1; i < il.Length; i += Size(il, i))
		{
			if (loaded >= 0 && (il[i] == 0x14 || il[i] == 0x2C || il[i] == 0x2D || il[i] == 0x39 || il[i] == 0x3A)) return false;
			loaded = il[i] >= 0x06 && il[i] <= 0x09 ? il[i] - 0x06 : il[i] == 0x11 ? il[i + 1] : -1;
			if (loaded != local) loaded = -1;
		}
		return true;
	}

	/// An answer kept in a closure's field (a local its lambdas share), which neither the method nor
	/// its lambdas check for null.
	static bool KeptForALambda(MethodBase m, byte[] il, int next)
	{
		FieldInfo kept = null;
		try { kept = il[next] == 0x7D ? m.Module.ResolveField(BitConverter.ToInt32(il, next + 1)) : null; } catch (Exception) { }
		if (kept == null || !kept.DeclaringType.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) return false;
		foreach (MethodBase user in kept.DeclaringType.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly).Concat(new[] { m }))
		{
			byte[] code = user.GetMethodBody()?.GetILAsByteArray();
			for (int i = 0; code != null && i + 5 < code.Length; i += Size(code, i))
				if (code[i] == 0x7B && BitConverter.ToInt32(code, i + 1) == BitConverter.ToInt32(il, next + 1) && (code[i + 5] == 0x14 || code[i + 5] == 0x28 || code[i + 5] == 0x2C || code[i + 5] == 0x2D || code[i + 5] == 0x39 || code[i + 5] == 0x3A)) return false;
		}
		return true;
	}

	static Dictionary<short, OpCode> opCodes;

	/// The length of the IL instruction at i, its operand's included.
	static int Size(byte[] il, int i)
	{
		opCodes ??= typeof(OpCodes).GetFields().Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);
		var op = opCodes[il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i]];
		switch (op.OperandType)
		{
			case OperandType.InlineNone: return op.Size;
			case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: return op.Size + 1;
			case OperandType.InlineVar: return op.Size + 2;
			case OperandType.InlineI8: case OperandType.InlineR: return op.Size + 8;
			case OperandType.InlineSwitch: return op.Size + 4 + 4 * BitConverter.ToInt32(il, i + op.Size);
			default: return op.Size + 4;
		}
	}

	/// A component that asks its own object for a component (GetComponent<T>(), collider) sits on
	/// an object carrying it.
	static void SelfAsk(Type type, MethodBase m, int token)
	{
		MethodInfo call = null;
		try { call = m.Module.ResolveMethod(token) as MethodInfo; } catch (Exception) { }
		if (call == null || m.IsStatic || !typeof(Component).IsAssignableFrom(type)) return;
		Type own = call.Name == "get_collider" ? typeof(BoxCollider) : call.Name == "GetComponent" && call.IsGenericMethod ? call.GetGenericArguments()[0] : null;
		if (own == null || own.IsAbstract || !typeof(Component).IsAssignableFrom(own)) return;
		if (!selfAsks.ContainsKey(type)) selfAsks[type] = new HashSet<Type>();
		selfAsks[type].Add(own);
	}

	static bool GameObjectOf(MethodBase m, int token) { try { return m.Module.ResolveMethod(token).Name == "get_gameObject"; } catch (Exception) { return false; } }

	/// A component asked of what a property answers (a locator's instance, say) sits on the
	/// property's class's objects (asked of it or of its game object).
	static void PropertyAsk(MethodBase m, int getterToken, int callToken)
	{
		MethodInfo getter = null, call = null;
		try { getter = m.Module.ResolveMethod(getterToken) as MethodInfo; call = m.Module.ResolveMethod(callToken) as MethodInfo; } catch (Exception) { }
		if (getter == null || call == null || !getter.Name.StartsWith("get_") || getter.GetParameters().Length > 0 || !typeof(MonoBehaviour).IsAssignableFrom(getter.ReturnType)) return;
		if (call.Name != "GetComponent" || !call.IsGenericMethod || call.GetGenericArguments()[0].IsAbstract) return;
		if (!selfAsks.ContainsKey(getter.ReturnType)) selfAsks[getter.ReturnType] = new HashSet<Type>();
		selfAsks[getter.ReturnType].Add(call.GetGenericArguments()[0]);
	}

	/// The places the class's code plays on a transform tweener (PlayTween("Show"), Set("Right"),
	/// PlayTween("Center" + suffix)), directly or through a method of its own that hands its first
	/// argument on to the tweener.
	static string[] Played(Type type)
	{
		if (played.ContainsKey(type)) return played[type];
		MethodBase[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		Func<MethodBase, bool> tweens = m => m != null && m.DeclaringType == typeof(ToggleTransformTweener) && (m.Name == "PlayTween" || m.Name == "Set");
		MethodBase[] handOn = methods.Where(m => Literals(m, 0x03).Any(a => tweens(a.Value))).ToArray(); // ldarg.1, then the tweener's call
		// A place joined to other text stands joined to each text the class's own methods give back
		// ("Coop", "Show"), and alone.
		string[] returned = methods.OfType<MethodInfo>().Where(m => m.ReturnType == typeof(string)).SelectMany(m => Literals(m, 0x72).Select(a => m.Module.ResolveString(a.Key))).Concat(new[] { "" }).ToArray();
		return played[type] = methods.SelectMany(m => Literals(m, 0x72).Where(a => tweens(a.Value) || handOn.Contains(a.Value))
			.SelectMany(a => returned.Where(g => a.Joined != 0 || g == "").Select(g => a.Joined < 0 ? g + m.Module.ResolveString(a.Key) : m.Module.ResolveString(a.Key) + g))).Concat(type.BaseType != null && type.BaseType.Assembly == type.Assembly ? Played(type.BaseType) : new string[0]).Distinct().ToArray();
	}
	static readonly Dictionary<Type, string[]> played = new Dictionary<Type, string[]>();

	/// Each instruction of the method of that opcode (ldstr: its string's token), with the method
	/// it calls (a call or callvirt), else that the first call after it calls (null if none); a
	/// literal joined to other text (getters and ToString, then String.Concat) is followed to the
	/// call the joined text goes to, Joined telling where it stands in it (1 first, -1 last, 0 not).
	static IEnumerable<(int Key, MethodBase Value, int Joined)> Literals(MethodBase m, byte opcode)
	{
		byte[] il = null;
		try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { }
		var offsets = new List<int>();
		for (int i = 0; il != null && i < il.Length; i += Size(il, i)) offsets.Add(i);
		Func<int, int> next = c => { while (c < offsets.Count && il[offsets[c]] != 0x28 && il[offsets[c]] != 0x6F) c++; return c; };
		Func<int, MethodBase> resolve = c => { try { return c < offsets.Count ? m.Module.ResolveMethod(BitConverter.ToInt32(il, offsets[c] + 1)) : null; } catch (Exception) { return null; } };
		Func<MethodBase, bool> getter = c => c != null && (c.Name.StartsWith("get_") || c.Name == "ToString") && c.GetParameters().Length == 0;
		Func<MethodBase, bool> join = c => c != null && c.DeclaringType == typeof(string) && c.Name == "Concat";
		for (int k = 0; k < offsets.Count; k++)
		{
			if (il[offsets[k]] != opcode) continue;
			int call = next(opcode == 0x28 || opcode == 0x6F ? k : k + 1), joined = 0;
			int after = call;
			while (opcode == 0x72 && getter(resolve(after))) after = next(after + 1);
			if (opcode == 0x72 && join(resolve(after)))
			{
				joined = after == k + 1 ? -1 : 1;
				while (getter(resolve(after)) || join(resolve(after))) after = next(after + 1);
				call = after;
			}
			yield return (opcode == 0x72 ? BitConverter.ToInt32(il, offsets[k] + 1) : offsets[k], resolve(call), joined);
		}
	}

	/// Each button that a handler (a class's OnButtonPressed) tells apart by its name stands under
	/// that name, in every scene: where the prefab (or one its locators place) holds no button of
	/// that name, the handler's own object field of that name (its "m_", underscores and case
	/// aside), else a button field of that name of a part of the prefab or of one its locators place
	/// (the element dialog's close button), else its children of that name, else, where the handler
	/// reads the button's parent's list item, that item's button whose name the name ends with
	/// ("BuyButton": the shop item's button); a name the game's code gives an object itself (with a
	/// number after it too: a status ring's "SkillButton" and its player's), or a class's (a list
	/// item's), stands where the game puts it, and any other name at the handler's own object.
	public static void Buttons(Component main)
	{
		if (handlers == null) Handlers();
		// The prefab and those its locators place; the buttons they hold.
		GameObject[] parts = main.GetComponentsInChildren<PrefabLocator>(true).Select(l => SceneBuilder.Get<GameObject>(l, "prefab")).Where(p => p != null).Concat(new[] { main.gameObject }).ToArray();
		var held = new HashSet<string>(parts.SelectMany(p => p.GetComponentsInChildren<EX2D_Button>(true)).Select(b => b.name));
		foreach (KeyValuePair<Type, List<string>> handler in handlers.Where(h => h.Key.IsInstanceOfType(main)))
			foreach (string name in handler.Value.Where(n => !held.Contains(n)))
			{
				object value = NamedField(main.GetType(), name)?.GetValue(main)
					?? parts.SelectMany(p => p.GetComponentsInChildren<MonoBehaviour>(true)).Select(part => NamedField(part.GetType(), name)?.GetValue(part)).OfType<EX2D_Button>().FirstOrDefault();
				GameObject field = value is Component ? ((Component)value).gameObject : value as GameObject;
				GameObject[] named = field != null && parts.Any(p => field.transform.IsChildOf(p.transform)) ? new[] { field }
					: main.GetComponentsInChildren<Transform>(true).Where(t => t != main.transform && t.name == name).Select(t => t.gameObject).ToArray();
				if (named.Length == 0 && (given.Contains(name) || given.Contains(name.TrimEnd("0123456789".ToCharArray())) || Placeholder.GameType(name) != null || ItemButtons(handler.Key, name).Any())) continue;
				foreach (GameObject button in named.Length > 0 ? named : new[] { Children(main, name) })
				{
					button.name = name;
					button.Companion<EX2D_Button>();
				}
			}
		foreach (KeyValuePair<Type, List<string>> handler in handlers)
			foreach (string name in handler.Value)
				foreach (FieldInfo item in ItemButtons(handler.Key, name).Where(f => f.DeclaringType.IsInstanceOfType(main)))
				{
					var button = (EX2D_Button)item.GetValue(main);
					if (button != null && button.transform.parent == main.transform) button.name = name;
				}
	}

	static Dictionary<Type, List<string>> handlers;
	static Dictionary<Type, List<Type>> itemsRead;
	static HashSet<string> given;

	/// Finds, once in the game's code, the names each handler compares its button's with, the list
	/// items whose button it takes as the button's parent (button.transform.parent.GetComponent<T>(),
	/// in the handler or its closures) and the names the code gives objects (ldstr, then set_name or
	/// a call of its own that names an object: a list item's Setup names its button; a name handed
	/// to a tweener or an animator is not given).
	static void Handlers()
	{
		handlers = new Dictionary<Type, List<string>>();
		itemsRead = new Dictionary<Type, List<Type>>();
		given = new HashSet<string>();
		foreach (Type type in typeof(PrefabLocator).Assembly.GetTypes())
			foreach (MethodBase m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				bool handler = m.Name == "OnButtonPressed" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(EX2D_Button);
				foreach (var literal in Literals(m, 0x72).Where(a => a.Value != null))
				{
					string text = m.Module.ResolveString(literal.Key);
					if (literal.Value.Name == "set_name" || (literal.Value.DeclaringType?.Assembly == type.Assembly && Names(literal.Value))) given.Add(text); // handed to set_name or to the game's own code that names an object
					if (handler && literal.Value.DeclaringType == typeof(string) && (literal.Value.Name == "op_Equality" || literal.Value.Name == "Equals"))
						(handlers.ContainsKey(type) ? handlers[type] : handlers[type] = new List<string>()).Add(text);
				}
				Type owner = handler ? type : m.Name.Contains("<OnButtonPressed>") ? type.DeclaringType : null;
				MethodBase[] calls = owner == null ? new MethodBase[0] : Literals(m, 0x6F).Select(a => a.Value).ToArray(); // each callvirt's own method
				for (int i = 0; i + 2 < calls.Length; i++)
					if (calls[i]?.Name == "get_transform" && calls[i + 1]?.Name == "get_parent" && calls[i + 2]?.Name == "GetComponent" && calls[i + 2].IsGenericMethod)
						(itemsRead.ContainsKey(owner) ? itemsRead[owner] : itemsRead[owner] = new List<Type>()).Add(calls[i + 2].GetGenericArguments()[0]);
			}
	}

	/// Whether the method names an object (sets a name or a button's alias), itself or through
	/// another method of its class.
	static bool Names(MethodBase m)
	{
		if (naming.ContainsKey(m)) return naming[m];
		naming[m] = false;
		byte[] il = null;
		try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { }
		for (int i = 0; il != null && i < il.Length; i += Size(il, i))
		{
			MemberInfo member = null;
			try { if (il[i] == 0x28 || il[i] == 0x6F || il[i] == 0x7D) member = m.Module.ResolveMember(BitConverter.ToInt32(il, i + 1)); } catch (Exception) { }
			if (member != null && (member.Name == "set_name" || member.Name == "AliasName" || (member.DeclaringType == m.DeclaringType && member is MethodBase && Names((MethodBase)member)))) return naming[m] = true;
		}
		return false;
	}
	static readonly Dictionary<MethodBase, bool> naming = new Dictionary<MethodBase, bool>();

	/// The class's object field (a component or object) named as the button, "m_", underscores and case aside, or null.
	static FieldInfo NamedField(Type type, string name)
	{
		for (Type t = type; t != null && t.Assembly == type.Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (Plain(f.Name) == Plain(name) && (typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject))) return f;
		return null;
	}

	static string Plain(string name) { return (name.StartsWith("m_") ? name.Substring(2) : name).Replace("_", "").ToLowerInvariant(); }

	/// The button fields of the list items the handler reads as its button's parent whose names
	/// the name, which no field of the handler holds, ends with.
	static IEnumerable<FieldInfo> ItemButtons(Type handler, string name)
	{
		if (!itemsRead.ContainsKey(handler) || NamedField(handler, name) != null) return new FieldInfo[0];
		return itemsRead[handler].SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			.Where(f => f.FieldType == typeof(EX2D_Button) && Plain(name).EndsWith(Plain(f.Name)));
	}

	static Dictionary<FieldInfo, List<string>> toggled;

	/// The names the game's code sets on each toggle field (m_Icon.Set(done ? "Active" : "Deactive")):
	/// the texts loaded since the call before a toggle's Set, on the toggle field loaded last before
	/// it, found once in the game's code.
	static Dictionary<FieldInfo, List<string>> Toggled()
	{
		if (toggled != null) return toggled;
		toggled = new Dictionary<FieldInfo, List<string>>();
		foreach (Type type in typeof(PrefabLocator).Assembly.GetTypes())
			foreach (MethodBase m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				byte[] il = null;
				try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { }
				FieldInfo toggle = null;
				var texts = new List<string>();
				for (int i = 0; il != null && i < il.Length; i += Size(il, i))
					try
					{
						if (il[i] == 0x7B && m.Module.ResolveField(BitConverter.ToInt32(il, i + 1)).FieldType == typeof(ToggleActiveObject)) toggle = m.Module.ResolveField(BitConverter.ToInt32(il, i + 1));
						if (il[i] == 0x72) texts.Add(m.Module.ResolveString(BitConverter.ToInt32(il, i + 1)));
						if (il[i] != 0x28 && il[i] != 0x6F) continue;
						MethodBase call = m.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1));
						if (toggle != null && call.DeclaringType == typeof(ToggleActiveObject) && call.Name == "Set") (toggled.ContainsKey(toggle) ? toggled[toggle] : toggled[toggle] = new List<string>()).AddRange(texts);
						texts.Clear();
					}
					catch (Exception) { texts.Clear(); }
			}
		return toggled;
	}

	static Dictionary<Type, HashSet<string>> shows;
	static HashSet<Type> closesBelow;

	/// Whether the game's code shows the screen apart from the GUI stack: never by OpenPanel by its
	/// class nor handed on to a method that takes a screen (a transition, which opens it by
	/// OpenPanel), but by its Open (which pushes nothing; a method of its own that calls its base's
	/// Open too, not an override of Open handing it on), or, the first panel, which the GUI manager
	/// opens itself, closing itself at once above another it opens by OpenPanel (its pop would take
	/// the other). Found once in the game's code, each call's screen the class it was loaded as.
	static bool OffStack(Type screen)
	{
		if (shows == null)
		{
			shows = new Dictionary<Type, HashSet<string>>();
			closesBelow = new HashSet<Type>();
			foreach (Type type in typeof(PrefabLocator).Assembly.GetTypes())
				foreach (MethodBase m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type owner = type, opened = null;
					while (owner.DeclaringType != null && owner.Name.StartsWith("<")) owner = owner.DeclaringType;
					foreach (var call in Calls(m))
					{
						ParameterInfo[] parameters = call.Method.GetParameters();
						int first = call.Operands.Length - parameters.Length;
						for (int p = 0; p < parameters.Length; p++)
							if (call.Operands[first + p] != null && typeof(EX2D_GUIController).IsAssignableFrom(parameters[p].ParameterType)) Shown(call.Operands[first + p], "OpenPanel");
						Type on = first == 1 ? call.Operands[0] : null;
						if (call.Branch) opened = null;
						if (on == null || !typeof(EX2D_GUIController).IsAssignableFrom(call.Method.DeclaringType)) continue;
						if (call.Method.Name == "OpenPanel" || (call.Method.Name == "Open" && (call.Virtual || ((MethodInfo)m).GetBaseDefinition().DeclaringType == type))) Shown(on, call.Method.Name);
						if ((call.Method.Name == "ClosePanel" || call.Method.Name == "Close") && on == owner && opened != null) closesBelow.Add(owner);
						opened = call.Method.Name == "OpenPanel" && on != owner ? on : null;
					}
				}
		}
		return !Shows(screen, "OpenPanel") && (Shows(screen, "Open") || closesBelow.Contains(screen));
	}

	static void Shown(Type screen, string how) { (shows.ContainsKey(screen) ? shows[screen] : shows[screen] = new HashSet<string>()).Add(how); }
	static bool Shows(Type screen, string how) { return shows.ContainsKey(screen) && shows[screen].Contains(how); }

	/// Each call (call, callvirt, newobj) of the method, with the screen class each of its operands
	/// (the receiver first) was loaded as (a method's, field's, local's or this's class; null where
	/// none), whether it is a callvirt and whether a branch lies between it and the call before it.
	static IEnumerable<(MethodBase Method, Type[] Operands, bool Virtual, bool Branch)> Calls(MethodBase m)
	{
		byte[] il = null;
		IList<LocalVariableInfo> locals = null;
		try { il = m.GetMethodBody()?.GetILAsByteArray(); locals = m.GetMethodBody()?.LocalVariables; } catch (Exception) { }
		var offsets = new List<int>();
		for (int i = 0; il != null && i < il.Length; i += Size(il, i)) offsets.Add(i);
		Func<int, MethodBase> method = o => { try { return il[o] == 0x28 || il[o] == 0x6F || il[o] == 0x73 ? m.Module.ResolveMethod(BitConverter.ToInt32(il, o + 1)) : null; } catch (Exception) { return null; } };
		Func<int, OpCode> op = o => opCodes[il[o] == 0xFE ? (short)(0xFE00 | il[o + 1]) : il[o]];
		Func<int, int> pushes = o => op(o).StackBehaviourPush == StackBehaviour.Push0 ? 0 : op(o).StackBehaviourPush == StackBehaviour.Push1_push1 ? 2
			: op(o).StackBehaviourPush != StackBehaviour.Varpush ? 1 : method(o) is MethodInfo && ((MethodInfo)method(o)).ReturnType == typeof(void) ? 0 : 1;
		Func<int, int> pops = o => op(o).StackBehaviourPop == StackBehaviour.Pop0 ? 0 : op(o).StackBehaviourPop != StackBehaviour.Varpop ? op(o).StackBehaviourPop.ToString().Split('_').Length
			: method(o) == null ? 0 : method(o).GetParameters().Length + (method(o).IsStatic || il[o] == 0x73 ? 0 : 1);
		bool branch = false;
		for (int k = 0; k < offsets.Count; k++)
		{
			branch |= op(offsets[k]).FlowControl == FlowControl.Branch || op(offsets[k]).FlowControl == FlowControl.Cond_Branch;
			MethodBase call = method(offsets[k]);
			if (call == null) continue;
			var operands = new Type[pops(offsets[k])];
			for (int n = 0; n < operands.Length; n++)
			{
				int j = k - 1;
				for (int depth = operands.Length - 1 - n; j >= 0 && depth >= pushes(offsets[j]); j--) depth += pops(offsets[j]) - pushes(offsets[j]);
				if (j < 0) continue;
				int o = offsets[j];
				Type loaded = null;
				try
				{
					if (il[o] == 0x28 || il[o] == 0x6F) loaded = (method(o) as MethodInfo)?.ReturnType;
					else if (il[o] == 0x7B || il[o] == 0x7E) loaded = m.Module.ResolveField(BitConverter.ToInt32(il, o + 1)).FieldType;
					else if (il[o] >= 0x06 && il[o] <= 0x09) loaded = locals[il[o] - 0x06].LocalType;
					else if (il[o] == 0x11) loaded = locals[il[o + 1]].LocalType;
					else if (il[o] == 0x02 && !m.IsStatic) loaded = m.DeclaringType;
					else if (il[o] == 0x74) loaded = m.Module.ResolveType(BitConverter.ToInt32(il, o + 1));
				}
				catch (Exception) { }
				operands[n] = loaded != null && typeof(EX2D_GUIController).IsAssignableFrom(loaded) ? loaded : null;
			}
			yield return (call, operands, il[offsets[k]] == 0x6F, branch);
			branch = false;
		}
	}

	/// Whether the class is a scroll view's list item creator.
	static bool Creates(Type type)
	{
		for (Type t = type; t != null; t = t.BaseType)
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ScrollViewListItemCreatorBase<>)) return true;
		return false;
	}

	static void Rule(string gameClass, Action<Component> rule) { Placeholder.Rules[gameClass] = rule; }

	/// Adds a place of that name to the tweener, where its object stands.
	static void Place(ToggleTransformTweener tweener, string name)
	{
		SceneBuilder.Set(tweener, "transforms", SceneBuilder.Get<ToggleTransformTweener.NamedTransform[]>(tweener, "transforms")
			.Concat(new[] { new ToggleTransformTweener.NamedTransform { name = name, position = tweener.transform.localPosition } }).ToArray());
	}

	static T Companion<T>(this GameObject go) where T : Component { return (T)go.Companion(typeof(T)); }
	static Component Companion(this GameObject go, Type type) { return go.GetComponent(type) ?? Placeholder.Fill(go.AddComponent(type)); }

	/// A locator of the prefab at a child of that name.
	static PrefabLocator Locator(Component c, string name, string prefab)
	{
		var locator = Children(c, name).Companion<PrefabLocator>();
		SceneBuilder.Set(locator, "prefab", Resources.Load(prefab, typeof(GameObject)));
		return locator;
	}

	/// Makes the child objects at the paths (below the component's object); returns the last.
	static GameObject Children(Component c, params string[] paths)
	{
		Transform last = null;
		foreach (string path in paths)
		{
			Transform parent = c.transform;
			foreach (string name in path.Split('/'))
			{
				Transform child = parent.Find(name);
				if (child == null) { child = new GameObject(name).transform; child.SetParent(parent, false); }
				parent = child;
			}
			last = parent;
		}
		return last.gameObject;
	}
}
