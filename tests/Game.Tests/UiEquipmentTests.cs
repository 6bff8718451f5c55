using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static UiTests;

/// The equipment job's screens, opened through GUIManager after the game's login against the API
/// server stand-in.
public class UiEquipmentTests
{
	static string Text(Component menu, string name) { return Shown<TextMesh>(menu).First(t => t.name == name).text; }

	/// An evolution's first material: its owned and needed counts, and whether the owned one is shown short.
	static string Material(Component menu)
	{
		ListItemShinkaItem item = Shown<ListItemShinkaItem>(menu)[0];
		bool shortShown = Field<TextMeshColorTween>(item, "textCountOwnColorTween").toColor == Field<Color>(item, "colorCountShort");
		return Field<TextMesh>(item, "textCountOwn").text + "/" + Field<TextMesh>(item, "textCountNecessary").text + (shortShown ? " short" : "");
	}

	/// Detail, change and element equip: the detail shows the equipment picked in the list (as its
	/// item's tap hands it on), the change the character picked, element equip one item for each
	/// piece the user holds.
	static void Selected()
	{
		LogIn();
		Menu_EquipmentList list = Open<Menu_EquipmentList>();
		EquipmentModel equipment = Singleton<LocalCacheManager>.I.Equipments.GetClone().equipments[0];
		GUIManager.GetMenu<Menu_EquipmentDetail>().SetEquipmentInfo(list, equipment, true, true, true);
		Menu_EquipmentDetail detail = Open<Menu_EquipmentDetail>();
		Assert.Equal(EX2D_GUIController.State.Opened, detail.CurrentState);
		Assert.Equal(equipment.name, Text(detail, "textName"));
		Assert.Equal("1", Field<TextMesh>(Field<PrefabLocator>(detail, "_levelIconTextLocator").GetInstance<EquipmentStatusIconText>(), "textValue").text);
		Assert.Equal(Plain(equipment.desc), Plain(Text(detail, "textDescription")));

		CharaModel chara = Singleton<LocalCacheManager>.I.UserChara.GetClone().charas[0];
		GUIManager.GetMenu<Menu_EquipmentChange>().SelectedCharacterID = chara.charaId;
		Menu_EquipmentChange change = Open<Menu_EquipmentChange>();
		Assert.Equal(EX2D_GUIController.State.Opened, change.CurrentState);
		Assert.Equal(chara.name, Text(change, "TextCharaName"));

		// A player past the element equip lesson (its step list is not the screen's own).
		Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.ELEMENT_EQUIP);
		Menu_ElementEquip element = Open<Menu_ElementEquip>();
		Assert.Equal(EX2D_GUIController.State.Opened, element.CurrentState);
		Assert.Equal(Singleton<LocalCacheManager>.I.Equipments.GetClone().equipments.Count, Shown<ListItemEquipElement>(element).Length);
		Assert.Contains(equipment.name, Shown<TextMesh>(element).Where(t => t.name == "textBaseEquipmentName").Select(t => t.text));
	}

	[Fact]
	public void DetailChangeAndElementEquipShowTheSelection() { Isolated.Run(typeof(UiEquipmentTests), nameof(Selected)); }

	/// Enhance, evolve, disintegration and recipes: enhance loads the user's equipment into its
	/// list, evolve and disintegration show the user's money, recipes the server's recipe with its
	/// pieces held.
	static void Powerup()
	{
		LogIn();
		Singleton<LoginManager>.I.SetTutorialOn(TUTORIAL_FLAG.COMPO);
		Menu_Kyoka kyoka = Open<Menu_Kyoka>();
		Assert.Equal(EX2D_GUIController.State.Opened, kyoka.CurrentState);
		Assert.Equal(Singleton<LocalCacheManager>.I.Equipments.GetClone().equipments.Count,
			Field<PrefabLocator>(kyoka, "_equipmentScrollViewLocator").GetInstance<Equip_ScrollView>().GetComponentsInChildren<ListItemEquipment>(true).Length);

		Menu_Shinka shinka = Open<Menu_Shinka>();
		Assert.Equal(EX2D_GUIController.State.Opened, shinka.CurrentState);
		Assert.Equal("5000", Text(shinka, "textOwnCoin"));

		Menu_Disintegration disintegration = Open<Menu_Disintegration>();
		Assert.Equal(EX2D_GUIController.State.Opened, disintegration.CurrentState);
		Assert.Equal("5000", Text(disintegration, "TextMoney"));

		Menu_Recipe recipe = Open<Menu_Recipe>();
		Assert.Equal(EX2D_GUIController.State.Opened, recipe.CurrentState);
		ListItemRecipe item = Assert.Single(Shown<ListItemRecipe>(recipe));
		Assert.Equal("1/2", Text(item, "TextInfo"));
	}

	[Fact]
	public void EnhanceEvolveDisintegrationAndRecipesShowTheUsersData() { Isolated.Run(typeof(UiEquipmentTests), nameof(Powerup)); }

	static T Opened<T>() where T : EX2D_GUIController
	{
		T menu = GUIManager.GetMenu<T>();
		Until(() => menu.CurrentState == EX2D_GUIController.State.Opened);
		for (int i = 0; i < 10; i++) Engine.Step();
		Assert.Equal(EX2D_GUIController.State.Opened, menu.CurrentState);
		return menu;
	}

	/// Equipment change: from Home the equipment screen shows the character's weapon; its plate
	/// lists the weapons held, and the one picked is put on by the server, which the plate then
	/// shows; its arrows switch the character whose pieces the plates show. A piece the server doesn't know (a list gone stale) is refused with its own dialog.
	/// After the list closed, the footer's back and home are the equipment screen's.
	static void Change()
	{
		Tap(AtHome(), "SoubiButton");
		Menu_Equipment equipment = Opened<Menu_Equipment>();
		EquipmentSelectionPlate weapon = Field<PrefabLocator>(equipment, "_weaponSelectionPlateLocator").GetInstance<EquipmentSelectionPlate>();
		Assert.Equal("w_0001", weapon.TextEquipmentName.text);
		Action pickWeapon = () => Tap(Field<PrefabLocator>(weapon, "_listItemEquipmentLocator").GetInstance<ListItemEquipment>().GetComponent<EX2D_Button>());
		pickWeapon();
		Menu_EquipmentChangeList list = Opened<Menu_EquipmentChangeList>();
		ListItemEquipment spare = Shown<ListItemEquipment>(list).Single(i => i.equipment.name == "w_0002");
		Tap(spare.GetComponent<EX2D_Button>());
		Until(() => weapon.TextEquipmentName.text == "w_0002");
		Assert.Equal("w_0002", weapon.TextEquipmentName.text);
		Assert.Equal("w_0002", Singleton<LocalCacheManager>.I.UserChara.GetClone().charas[0].weapon.model);

		// The arrows switch the character: the plates show the second character's pieces, then the first's again.
		Func<string, EquipmentModel> shown = plate => Field<PrefabLocator>(Field<PrefabLocator>(equipment, plate).GetInstance<EquipmentSelectionPlate>(), "_listItemEquipmentLocator").GetInstance<ListItemEquipment>().equipment;
		Tap(Field<EX2D_Button>(equipment, "buttonRightArrow"));
		Until(() => weapon.TextEquipmentName.text == "w_g_0004");
		Assert.Equal("w_g_0004", weapon.TextEquipmentName.text);
		Assert.All(new[] { "_headSelectionPlateLocator", "_bodySelectionPlateLocator" }, plate => Assert.Equal(2, shown(plate).equipCharaId));
		Tap(Field<EX2D_Button>(equipment, "buttonLeftArrow"));
		Until(() => weapon.TextEquipmentName.text == "w_0002");
		Assert.Equal("w_0002", weapon.TextEquipmentName.text);

		pickWeapon();
		list = Opened<Menu_EquipmentChangeList>();
		ListItemEquipment stale = Shown<ListItemEquipment>(list).First(i => i.equipment.name == "w_0001");
		stale.equipment.id = 999;
		Tap(stale.GetComponent<EX2D_Button>());
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Until(() => Plain(Field<TextMesh>(dialog, "Description").text) == "Nosuchequipment.", 5);
		Assert.Equal("Nosuchequipment.", Plain(Field<TextMesh>(dialog, "Description").text)); // the server's refusal
		Assert.Equal("w_0002", weapon.TextEquipmentName.text);

		// Closed by its own back, then by a pick, the list gives the footer back to the equipment
		// screen, whose back and home lead Home.
		Menu_Footer footer = GUIManager.GetMenu<Menu_Footer>();
		Tap(dialog.ButtonOK);
		Until(() => list.ControllerEnabled, 5);
		Tap(footer, "ButtonBack");
		Until(() => list.CurrentState == EX2D_GUIController.State.Closed && equipment.ControllerEnabled, 5);
		Tap(footer, "ButtonBack");
		Tap(Opened<Menu_Home>(), "SoubiButton");
		Opened<Menu_Equipment>();
		pickWeapon();
		Tap(Shown<ListItemEquipment>(Opened<Menu_EquipmentChangeList>()).Single(i => i.equipment.name == "w_0001").GetComponent<EX2D_Button>());
		Until(() => weapon.TextEquipmentName.text == "w_0001");
		Tap(footer, "ButtonHome");
		Opened<Menu_Home>();
	}

	[Fact]
	public void AWeaponIsPutOnTheCharacterAndAnUnknownOneRefused() { Isolated.Run(typeof(UiEquipmentTests), nameof(Change)); }

	/// Opens the equipment screen from Home and taps its button of that field.
	static void FromEquipment(string button)
	{
		Menu_Home home = AtHome();
		faults.Clear(); // Home reached without the title's screens
		Tap(home, "SoubiButton");
		Tap(Field<EX2D_Button>(Opened<Menu_Equipment>(), button));
	}

	/// The item list, from the equipment screen: it lists the material items the user holds (the
	/// potion is none), whose row takes a tap.
	static void Items()
	{
		FromEquipment("buttonItemList");
		Menu_ItemList list = Opened<Menu_ItemList>();
		Until(() => Shown<ListItemItem>(list).Length == 4, 5);
		Assert.Equal(new[] { "Evolve stone", "Limit breaker", "Magic stone", "SS awakening orb" }, Shown<ListItemItem>(list).Select(i => i.GetItemInfo().name).OrderBy(n => n));
		Tap(Field<EX2D_Button>(Shown<ListItemItem>(list)[0], "button"));
		Assert.Empty(faults);
	}

	[Fact]
	public void TheItemListListsTheUsersItems() { Isolated.Run(typeof(UiEquipmentTests), nameof(Items)); }

	/// Opens the equipment screen's element menu from Home (reached from the title, so the back key
	/// goes to the screen shown) and taps its button of that field.
	static void FromElementMenu(string button)
	{
		Tap(FromTheTitle(), "SoubiButton");
		Tap(Field<EX2D_Button>(Opened<Menu_Equipment>(), "buttonRecipe"));
		Tap(Field<EX2D_Button>(Field<PrefabLocator>(GUIManager.GetMenu<Menu_Equipment>(), "m_ElementSelectLocator").GetInstance<ElementMenuSelectDialog>(), button));
	}

	/// The element list, from the equipment screen's element menu: it lists the user's element,
	/// whose tap shows it in the element's dialog, which its close button closes, and the back key.
	static void Elements()
	{
		FromElementMenu("m_ButtonList");
		Menu_ElementList list = Opened<Menu_ElementList>();
		ListItemEquipment fire = Assert.Single(Shown<ListItemEquipment>(list).Where(i => i.element != null));
		Assert.Equal("Fire element", fire.element.name);
		Tap(fire.GetComponent<EX2D_Button>());
		ElementDataDialog dialog = Field<PrefabLocator>(list, "_elementDataDialogLocator").GetInstance<ElementDataDialog>();
		Assert.True(dialog.gameObject.activeInHierarchy);
		Assert.Equal("Fire element", Field<PrefabLocator>(dialog, "m_ListItemLocator").GetInstance<ListItemEquipment>().element.name);
		Tap(Button(dialog, "ButtonClose"));
		Until(() => !dialog.gameObject.activeSelf, 5);
		Assert.False(dialog.gameObject.activeSelf);
		Tap(fire.GetComponent<EX2D_Button>());
		Until(() => dialog.transform.localScale == Vector3.one, 5);
		Back();
		Until(() => !dialog.gameObject.activeSelf, 5);
		Assert.False(dialog.gameObject.activeSelf);
		Assert.Empty(faults);
	}

	[Fact]
	public void TheElementListShowsTheUsersElement() { Isolated.Run(typeof(UiEquipmentTests), nameof(Elements)); }

	/// Element evolution, from the element menu: the element picked in its category evolves for the
	/// fire element and its price into the great fire element, whose dialog the back key closes;
	/// the back key shows the list again, and the element picked again, its material short, the
	/// start takes no touch, the advice button tells of the material and the material's tap shows it.
	static void ElementEvolve()
	{
		FromElementMenu("m_ButtonEvolve");
		Menu_ElementKyoka kyoka = Opened<Menu_ElementKyoka>();
		Tap(Assert.Single(Shown<ListItemElementCategory>(kyoka)).GetComponent<EX2D_Button>());
		Func<ListItemShinkaElement> great = () => Shown<ListItemShinkaElement>(kyoka).SingleOrDefault(e => e.GetElementInfo().name == "Great fire element");
		Until(() => great() != null, 5);
		Tap(great().GetComponent<EX2D_Button>());
		Assert.Equal("1/1", Material(kyoka));
		Tap(kyoka, "ButtonStartShinka");
		Until(() => OnServer<ElementModels>("/element/list").elements.Any(e => e.name == "Great fire element"), 10);
		ElementModels held = OnServer<ElementModels>("/element/list");
		Assert.Equal(1, held.elements.Single(e => e.name == "Great fire element").count);
		Assert.Equal(0, held.elements.Single(e => e.name == "Fire element").count);
		Assert.Equal(4900, OnServer<UserMyModel>("/user/my").my.money);

		ElementDataDialog dialog = Field<PrefabLocator>(kyoka, "_elementDataDialogLocator").GetInstance<ElementDataDialog>();
		Until(() => dialog.transform.localScale == Vector3.one, 5);
		Back();
		Until(() => !dialog.gameObject.activeSelf, 5);
		Assert.False(dialog.gameObject.activeSelf);
		Back();
		Until(() => great() != null, 5);
		Tap(great().GetComponent<EX2D_Button>());
		Collider start = Field<EX2D_Button>(kyoka, "buttonStartShinka").collider;
		Until(() => !start.enabled, 5);
		Assert.False(start.enabled);
		// The material is shown short; the advice button tells so, and the material's tap opens its data dialog.
		Assert.Equal("0/1 short", Material(kyoka));
		Tap(kyoka, "ButtonTouchToAdvice");
		UIAdviceCharacterWindow advice = Field<PrefabLocator>(kyoka, "_uIAdviceCharacterWindowLocator").GetInstance<UIAdviceCharacterWindow>();
		Assert.True(advice.IsShow);
		Assert.StartsWith(GameString.GetString(Message.Common_msg.MSG_COMPO_NOT_ENOUGH_EVOLVE_ITEM), Field<TextMesh>(advice, "m_Text").text);
		Tap(Shown<ListItemShinkaItem>(kyoka)[0].listItemEquipment.GetComponent<EX2D_Button>());
		Until(() => dialog.transform.localScale == Vector3.one, 5);
		Assert.Equal(1, Field<PrefabLocator>(dialog, "m_ListItemLocator").GetInstance<ListItemEquipment>().element.id); // the fire element
		Assert.Empty(faults);
	}

	[Fact]
	public void AnElementEvolvesForItsMaterialsAndNotWithoutThem() { Isolated.Run(typeof(UiEquipmentTests), nameof(ElementEvolve)); }

	/// Evolve, from the equipment screen: the spare male head at its top level, picked from the
	/// list, its evolve stones short, takes no start, and the advice button tells of the material.
	static void EvolveShort()
	{
		FromEquipment("buttonShinka");
		Menu_Shinka shinka = Opened<Menu_Shinka>();
		Tap(Shown<ListItemShinkaEquipment>(shinka).Single(i => i.GetBaseEquipmentInfo().name == "h_0002_%s").GetComponent<EX2D_Button>());
		Assert.Equal("2/3 short", Material(shinka));
		Assert.False(Field<EX2D_Button>(shinka, "buttonStartShinka").collider.enabled);
		Tap(shinka, "ButtonTouchToAdvice");
		UIAdviceCharacterWindow advice = Field<PrefabLocator>(shinka, "_uIAdviceCharacterWindowLocator").GetInstance<UIAdviceCharacterWindow>();
		Assert.True(advice.IsShow);
		Assert.StartsWith(GameString.GetString(Message.Common_msg.MSG_COMPO_NOT_ENOUGH_EVOLVE_ITEM), Field<TextMesh>(advice, "m_Text").text);
		Assert.Empty(faults);
	}

	[Fact]
	public void APieceWhoseMaterialsFallShortIsRefusedItsEvolutionWithAdvice() { Isolated.Run(typeof(UiEquipmentTests), nameof(EvolveShort)); }

	/// The element info, from a piece's detail (its list's tap) whose slot holds an element: its slot
	/// shows the element's piece; the head's detail, which builds its character model, logs no fault.
	static void ElementInfo()
	{
		FromEquipment("buttonEquipmentList");
		Menu_EquipmentList list = Opened<Menu_EquipmentList>();
		Func<ListItemEquipment> piece = () => Shown<ListItemEquipment>(list).FirstOrDefault(i => i.equipment != null && i.equipment.usedList.Count > 0);
		Until(() => piece() != null, 5);
		Tap(piece().GetComponent<EX2D_Button>());
		Tap(Field<EX2D_Button>(Opened<Menu_EquipmentDetail>(), "buttonElementInfo"));
		Menu_ElementInfo info = Opened<Menu_ElementInfo>();
		GameObject element = Field<exSprite>(Assert.Single(Shown<EquipmentSlotIcon>(Field<PrefabLocator>(info, "elementSlotViewLocator").GetInstance<ElementSlotView>())), "m_ElementIconSprite").gameObject;
		Until(() => element.activeSelf, 5);
		Assert.True(element.activeSelf);
		Assert.Empty(faults); // the head's model built
	}

	[Fact]
	public void TheElementInfoShowsAPiecesElement() { Isolated.Run(typeof(UiEquipmentTests), nameof(ElementInfo)); }

	/// The character list, from the shop's character change: its arrow shows the second character,
	/// whose pick opens that character's equipment change; the change's back (the footer's) returns to the list.
	static void Characters()
	{
		Tap(AtHome(), "ShopButton");
		Tap(Field<EX2D_Button>(Opened<Menu_ShopCategory>(), "buttonCharacterChange"));
		Menu_SelectCharacterList list = Opened<Menu_SelectCharacterList>();
		Assert.Equal("Player", Field<TextMesh>(list, "textCharacterName").text);
		Tap(Field<EX2D_Button>(list, "buttonRightArrow"));
		Until(() => Field<int>(list, "_currentCharaIndex") == 1, 5);
		Tap(Field<EX2D_Button>(list, "buttonOk"));
		Menu_EquipmentChange change = Opened<Menu_EquipmentChange>();
		Assert.Equal(Singleton<LocalCacheManager>.I.UserChara.GetClone().charas[1].charaId, change.SelectedCharacterID);
		Assert.Equal("Player", Text(change, "TextCharaName"));
		Tap(GUIManager.GetMenu<Menu_Footer>(), "ButtonBack");
		Opened<Menu_SelectCharacterList>();
	}

	[Fact]
	public void TheCharacterListsPickOpensItsEquipmentChange() { Isolated.Run(typeof(UiEquipmentTests), nameof(Characters)); }

	/// A character's new look, from the shop's character change: the leader's eyes, face, gender and
	/// name changed (its free change: no gem spent; ten draws left 5 gems), which Home and the server's
	/// list show; a second change spends the 5 gems, and with too few gems left the change offers the shop.
	static void NewLook()
	{
		Menu_Home home = AtHome();
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Func<Menu_EquipmentChange> change = () => {
			Tap(Field<EX2D_Button>(Opened<Menu_ShopCategory>(), "buttonCharacterChange"));
			Tap(Field<EX2D_Button>(Opened<Menu_SelectCharacterList>(), "buttonOk"));
			return Opened<Menu_EquipmentChange>();
		};
		Action<Menu_EquipmentChange, string> next = (screen, look) => Tap(screen.transform.Find(look + "/Next").GetComponent<EX2D_Button>());
		Action<int> spends = gems => {
			Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened && Field<GameObject>(dialog, "CrystalBlock").activeInHierarchy);
			Assert.Equal((5 - gems).ToString(), Field<GameObject>(dialog, "CrystalBlock").transform.Find("TextNext").GetComponent<TextMesh>().text);
			Tap(dialog.ButtonYes);
			Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened && dialog.ButtonOK.gameObject.activeInHierarchy);
			Tap(dialog.ButtonOK); // the change told; back to the shop
		};
		// Ten draws first leave 5 gems.
		Tap(home, "GachaButton");
		Menu_Gacha gacha = GUIManager.GetMenu<Menu_Gacha>();
		Func<string> state = () => Field<object>(gacha, "_state").ToString();
		Until(() => gacha.CurrentState == EX2D_GUIController.State.Opened && state() == "Menu", 30);
		Tap(Shown<ListItemGachaGroup>(gacha).Single(g => g.ShopItems.id == 2).GetComponentsInChildren<EX2D_Button>(true).Single(b => b.name == "ButtonCosmoGacha"));
		Until(() => Field<GameObject>(dialog, "CrystalBlock").activeInHierarchy);
		Tap(dialog.ButtonYes);
		Until(() => state() == "GachaResult", 30);
		Back();
		Until(() => state() == "Menu" && gacha.CurrentState == EX2D_GUIController.State.Opened && gacha.ControllerEnabled, 10);
		Back();
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened && home.ControllerEnabled, 30);
		Tap(home, "ShopButton");
		Menu_EquipmentChange screen = change();
		foreach (string look in new[] { "eye", "face", "gender" }) next(screen, look);
		for (int i = 0; i < 30; i++) Engine.Step();
		Console.WriteLine("[test] new look previewed");
		iPhoneKeyboard.NextText = "Hero";
		Tap(screen, "NamePlate");
		Tap(screen, "ButtonCharaOK");
		spends(0);
		CharaModel leader = OnServer<CharaModels>("/chara/list").charas[0];
		Assert.Equal(("f2", 2, "Hero"), (leader.avatar.face, leader.avatar.eye, leader.name));
		Assert.Equal(5, OnServer<UserMyExtModel>("/user/myext").myExt.gold);
		Opened<Menu_ShopCategory>();
		Back();
		Until(() => home.CurrentState == EX2D_GUIController.State.Opened && home.ControllerEnabled);
		var shownCharas = Field<System.Collections.Generic.List<UIPlayer>>(home, "m_UICharacters");
		Until(() => shownCharas.Count > 0);
		CharaModel shown = shownCharas[0].CharaModel;
		Assert.Equal(("f2", 2, "Hero"), (shown.avatar.face, shown.avatar.eye, shown.name));

		Tap(home, "ShopButton");
		next(screen = change(), "eye");
		Tap(screen, "ButtonCharaOK");
		spends(5);
		Assert.Equal(0, OnServer<UserMyExtModel>("/user/myext").myExt.gold);
		next(screen = change(), "eye");
		Tap(screen, "ButtonCharaOK");
		Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened && dialog.ButtonYes.gameObject.activeInHierarchy);
		Tap(dialog.ButtonYes);
		Opened<Menu_Shop>();
		Assert.Equal(3, OnServer<CharaModels>("/chara/list").charas[0].avatar.eye);
	}

	[Fact]
	public void ACharactersNewLookIsKeptAndItsGemsSpent()
	{
		string[] log = Isolated.Run(typeof(UiEquipmentTests), nameof(NewLook));
		// The preview loads the head of the new face and gender (the leader's head model is h_0001_%s).
		Assert.Contains("[LC] Complete Load Path : h_0001_f2", log.TakeWhile(l => l != "[test] new look previewed"));
	}

	/// The gender change, from the spare head's detail (its list's tap): the dialog's change spends
	/// a gender change item and the server makes the female piece male, which the detail then shows.
	static void Gender()
	{
		FromEquipment("buttonEquipmentList");
		Menu_EquipmentList list = Opened<Menu_EquipmentList>();
		Func<ListItemEquipment> head = () => Shown<ListItemEquipment>(list).FirstOrDefault(i => i.equipment != null && i.equipment.gender == (int)GENDER.FEMALE);
		Until(() => head() != null, 5);
		int id = head().equipment.id;
		Tap(head().GetComponent<EX2D_Button>());
		Menu_EquipmentDetail detail = Opened<Menu_EquipmentDetail>();
		Tap(Field<EX2D_Button>(detail, "buttonGenderChange_F"));
		Tap(Field<EX2D_Button>(Opened<Menu_GenderChangeDialog>(), "buttonChange"));
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Until(() => Plain(Field<TextMesh>(dialog, "Description").text) == Plain(GameString.GetString(Message.Common_msg.CHANGE_GENDER_COMPLETE)), 10);
		Tap(dialog.ButtonOK);
		Until(() => Field<EX2D_Button>(detail, "buttonGenderChange_M").gameObject.activeSelf, 10);
		Assert.True(Field<EX2D_Button>(detail, "buttonGenderChange_M").gameObject.activeSelf);
		Assert.Equal((int)GENDER.MALE, OnServer<EquipmentsModel>("/equipment/list").equipments.Single(e => e.id == id).gender);
		Assert.Equal(1, OnServer<ItemModels>("/item/list").items.Single(i => i.name == "Gender ticket").count);
	}

	[Fact]
	public void AGenderChangeSpendsAnItemAndChangesThePiecesGender() { Isolated.Run(typeof(UiEquipmentTests), nameof(Gender)); }

	/// Armour of a gender, from the equipment screen (Home reached from the title), by a player past
	/// every lesson but the second equip lesson: the leader's (a man's) head list, or the third
	/// character's (a woman's) body list, the first list opened, offers spare pieces of the
	/// character's gender and shows the lesson, which points at a spare piece, whose change ends it;
	/// then the other list (the back key closes it) offers spare pieces too, each body list a link-skill body.
	static void Genders(string gender)
	{
		Tap(FromTheTitle(), "SoubiButton");
		Menu_Equipment equipment = Opened<Menu_Equipment>();
		UITutorialManager tutorial = Singleton<UITutorialManager>.I;
		Singleton<LoginManager>.I.SetTutorialOff(TUTORIAL_FLAG.EQUIP2);
		Func<string, EquipmentSelectionPlate> plate = name => Field<PrefabLocator>(equipment, name).GetInstance<EquipmentSelectionPlate>();
		if (gender == "f")
		{
			Tap(Field<EX2D_Button>(equipment, "buttonLeftArrow")); // the third character
			Until(() => !equipment.IsMoving() && Field<PrefabLocator>(plate("_bodySelectionPlateLocator"), "_listItemEquipmentLocator").GetInstance<ListItemEquipment>().equipment.equipCharaId == 3, 10);
		}
		string[] lists = gender == "m" ? new[] { "_headSelectionPlateLocator", "_bodySelectionPlateLocator" } : new[] { "_bodySelectionPlateLocator", "_headSelectionPlateLocator" };
		foreach (string picked in lists)
		{
			Tap(Field<PrefabLocator>(plate(picked), "_listItemEquipmentLocator").GetInstance<ListItemEquipment>().GetComponent<EX2D_Button>());
			Menu_EquipmentChangeList list = Opened<Menu_EquipmentChangeList>();
			EquipmentModel[] spares = Shown<ListItemEquipment>(list).Select(i => i.equipment).Where(e => e.equipCharaId == -1).ToArray();
			Assert.NotEmpty(spares);
			Assert.All(spares, e => Assert.Equal(gender == "m" ? (int)GENDER.MALE : (int)GENDER.FEMALE, e.gender));
			if (picked == "_bodySelectionPlateLocator") Assert.Contains(spares, e => e.skills.Any(k => k.skillType == (int)SkillType.Link));
			if (picked != lists[0])
			{
				Assert.Null(tutorial.Current);
				Back();
				Until(() => list.CurrentState == EX2D_GUIController.State.Closed, 10);
				continue;
			}
			Func<ListItemEquipment> pointed = () => Field<GameObject>(tutorial, "m_Arrow")?.transform.parent?.GetComponent<ListItemEquipment>();
			Until(() => tutorial.Current != null && pointed() != null, 5);
			Assert.Equal("ListItemEquipment", tutorial.Current?.targetButtonName);
			Assert.Contains(pointed()?.equipment.id, spares.Select(e => (int?)e.id));
			Tap(pointed().GetComponent<EX2D_Button>());
			Until(() => tutorial.Current == null && list.CurrentState == EX2D_GUIController.State.Closed && equipment.ControllerEnabled, 10);
			Assert.Null(tutorial.Current);
		}
		Assert.Empty(faults);
	}

	[Fact]
	public void EachGendersArmourListsOfferSparePiecesAndEndTheirLesson()
	{
		Isolated.Run(typeof(UiEquipmentTests), nameof(Genders), 180, null, "m");
		Isolated.Run(typeof(UiEquipmentTests), nameof(Genders), 180, null, "f");
	}

	/// Disintegration, from the equipment screen: the spare weapon picked from the list and
	/// disintegrated is gone on the server, which gives the user its magic stone.
	static void Disintegrate()
	{
		FromEquipment("buttonDisintegration");
		Menu_DisintMulti disint = Opened<Menu_DisintMulti>();
		Tap(disint, "ListItemLocators");
		Func<ListItemEquipment> spare = () => Shown<ListItemEquipment>(disint).FirstOrDefault(i => i.equipment != null && i.equipment.name == "w_0002");
		Until(() => spare() != null, 5);
		Tap(spare().GetComponent<EX2D_Button>());
		Tap(disint, "ButtonOk");
		Assert.True(Field<EX2D_Button>(disint, "m_ButtonStart").ButtonEnable);
		Tap(disint, "ButtonStart");
		Dialog dialog = GUIManager.GetMenu<Dialog>();
		Until(() => Plain(Field<TextMesh>(dialog, "Description").text) == GameString.GetString(Message.Common_msg.DISINT_MSG_START), 5);
		Tap(dialog.ButtonYes);
		Until(() => !Singleton<LocalCacheManager>.I.Equipments.GetClone().equipments.Any(e => e.name == "w_0002"), 5);
		Assert.DoesNotContain(OnServer<EquipmentsModel>("/equipment/list").equipments, e => e.name == "w_0002");
		Assert.Equal(6, OnServer<ItemModels>("/item/list").items.Single(i => i.name == "Magic stone").count);
	}

	[Fact]
	public void DisintegrationTurnsAPieceIntoItsMaterials() { Isolated.Run(typeof(UiEquipmentTests), nameof(Disintegrate)); }

	/// Evolve, from the equipment screen (Home reached from the title): the spare weapon at its top level, picked from the list,
	/// evolves for its evolve stone and price into its next form, which the result shows; the back
	/// key leaves the result for the evolution screen, where the second spare evolves, and a touch
	/// leaves that result for it too.
	static void Evolve()
	{
		Tap(FromTheTitle(), "SoubiButton");
		Tap(Field<EX2D_Button>(Opened<Menu_Equipment>(), "buttonShinka"));
		Menu_Shinka shinka = Opened<Menu_Shinka>();
		ListItemShinkaEquipment spare = Shown<ListItemShinkaEquipment>(shinka).Single(i => i.GetBaseEquipmentInfo().name == "w_0002");
		Tap(spare.GetComponent<EX2D_Button>());
		Assert.Equal("2/1", Material(shinka)); // the evolve stones held and needed
		Assert.True(Field<EX2D_Button>(shinka, "buttonStartShinka").ButtonEnable);
		Tap(shinka, "ButtonStartShinka");
		// The result shows the evolved piece on the gacha's stand.
		Func<string, Transform> shown = name => UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name + "(Clone)" && t.parent.name.EndsWith("weapon_anim"));
		Until(() => shown("w_0003") != null, 30);
		Assert.NotNull(shown("w_0003"));
		string[] held = OnServer<EquipmentsModel>("/equipment/list").equipments.Select(e => e.name).ToArray();
		Assert.Contains("w_0003", held);
		Assert.DoesNotContain("w_0002", held);
		Assert.Equal(4900, OnServer<UserMyModel>("/user/my").my.money);

		Back();
		Opened<Menu_Shinka>();
		Tap(Shown<ListItemShinkaEquipment>(shinka).Single(i => i.GetBaseEquipmentInfo().name == "w_0005").GetComponent<EX2D_Button>());
		Assert.Equal("1/1", Material(shinka));
		Tap(shinka, "ButtonStartShinka");
		Until(() => shown("w_0006") != null, 30);
		Assert.Contains("w_0006", OnServer<EquipmentsModel>("/equipment/list").equipments.Select(e => e.name));
		Touch(GUIManager.GetMenu<Menu_GouseiMain>().transform);
		Opened<Menu_Shinka>();
	}

	[Fact]
	public void EvolveTurnsAPieceIntoItsNextForm() { Isolated.Run(typeof(UiEquipmentTests), nameof(Evolve)); }

	/// Element equip, from the equipment screen (Home reached from the title) and its element menu
	/// (which the back key closes): the
	/// element picked for the spare weapon goes into its slot on the server, which the screen's
	/// piece then holds; back at the pieces (the back key) the weapon picked again shows it in its
	/// slot, and the list's empty choice takes it out and gives it back; a worn body takes it into
	/// its own slot.
	static void Element()
	{
		Tap(FromTheTitle(), "SoubiButton");
		Menu_Equipment equipment = Opened<Menu_Equipment>();
		Tap(Field<EX2D_Button>(equipment, "buttonRecipe"));
		ElementMenuSelectDialog menu = Field<PrefabLocator>(equipment, "m_ElementSelectLocator").GetInstance<ElementMenuSelectDialog>();
		Assert.True(menu.IsActive);
		Back(); // the back key closes the element menu, and its button opens it again
		Assert.False(menu.IsActive);
		Tap(Field<EX2D_Button>(equipment, "buttonRecipe"));
		Assert.True(menu.IsActive);
		Tap(Field<EX2D_Button>(menu, "m_ButtonEquip"));
		Menu_ElementEquip element = Opened<Menu_ElementEquip>();
		Func<string, EX2D_Button> piece = name => Shown<ListItemEquipElement>(element).First(p => p.CachedEquipmentModel.name == name).GetComponent<EX2D_Button>();
		Func<Func<ElementModel, bool>, EX2D_Button> choice = pick => Shown<ListItemShinkaElement>(element).Single(e => pick(e.GetElementInfo())).GetComponent<EX2D_Button>();
		Tap(piece("w_0002"));
		Tap(choice(e => e.name == "Fire element"));
		Until(() => element.SelectedEquipmentModel.usedList.Count > 0, 5);
		Assert.Equal("Fire element", Assert.Single(element.SelectedEquipmentModel.usedList).eName);
		Assert.Equal("Fire element", Assert.Single(OnServer<EquipmentsModel>("/equipment/list").equipments.Single(e => e.name == "w_0002").usedList).eName);
		Assert.Equal(0, OnServer<ElementModels>("/element/list").elements.Single().count);
		GameObject namePart = Field<GameObject>(element.equipmentElementSlotView, "selectedElementNamePart");
		Assert.True(namePart.activeSelf);

		// Picked again after the back key, the weapon's slot tapped shows its element, and the
		// list's empty choice takes it out: the slot shows no element, which is back in the list.
		Back();
		Tap(piece("w_0002"));
		Tap(Field<EX2D_Button>(Shown<EquipmentSlotIcon>(element.equipmentElementSlotView).Single(), "m_Button"));
		Engine.Step(); // the list's items of the piece's first pick go at the frame's end
		Assert.True(namePart.activeSelf);
		Tap(choice(e => e.id == ElementModel.EMPTY_ELEMENT_ID));
		Until(() => element.SelectedEquipmentModel.usedList.Count == 0, 5);
		Assert.Empty(element.SelectedEquipmentModel.usedList);
		Assert.False(namePart.activeSelf);
		Assert.Empty(OnServer<EquipmentsModel>("/equipment/list").equipments.Single(e => e.name == "w_0002").usedList);
		Assert.Equal(1, Shown<ListItemShinkaElement>(element).Single(e => e.GetElementInfo().name == "Fire element").GetElementInfo().count);

		// A worn piece has its slot too: back at the pieces, the body tapped takes the element.
		Back();
		Tap(piece("b_0001_%s"));
		Tap(choice(e => e.name == "Fire element"));
		Until(() => element.SelectedEquipmentModel.usedList.Count > 0, 5);
		Assert.Equal("Fire element", Assert.Single(OnServer<EquipmentsModel>("/equipment/list").equipments.Single(e => e.id == element.SelectedEquipmentModel.id && e.name == "b_0001_%s").usedList).eName);
	}

	[Fact]
	public void ElementEquipPutsAnElementIntoAPiecesSlot() { Isolated.Run(typeof(UiEquipmentTests), nameof(Element)); }

	/// Enhance, from the equipment screen: the weapon picked as the base is offered the user's
	/// materials (the magic stone, not the potion); with none on the scale the start takes no
	/// touch; with the stone tapped onto the scale it enhances the piece for the coins it shows.
	static void Enhance()
	{
		Menu_Kyoka kyoka = EnhanceBase("w_0001");
		ItemsScrollView items = Field<PrefabLocator>(kyoka, "itemsScrollViewLocator").GetInstance<ItemsScrollView>();
		ListItemItem stone = Assert.Single(items.GetComponentsInChildren<ListItemItem>(true));
		Assert.Equal("Magic stone", stone.GetItemInfo().name);

		Assert.False(Button(kyoka, "ButtonStartKyoka").collider.enabled); // the start takes no touch
		Tap(Field<EX2D_Button>(stone, "button"));
		var scale = Field<PrefabLocator>(kyoka, "itemsSelectionScaleLocator").GetInstance<GouseiItemSelectionScale>().GetSelectedItems();
		Assert.Equal(1, scale.Single(p => p.Key.name == "Magic stone").Value);
		TextMesh cost = Field<TextMesh>(Field<PrefabLocator>(kyoka, "expCoinWindowLocator").GetInstance<GouseiExpCoinWindow>(), "textCostCoin");
		Assert.Equal("25", cost.text); // the base's cost 5 / 10 x the stone's price 50

		// Started, the shaker shakes the bottle until the server enhances the piece, whose raised level the result shows.
		Menu_GouseiMain result = StartEnhance(kyoka);
		Func<string> level = () => result.GoseiResult_Level.transform.Find("LevelNum")?.GetComponent<exSpriteFont>()?.text;
		Until(() => level() == "2", 30);
		Assert.Equal("2", level());
		Assert.Equal(2, OnServer<EquipmentsModel>("/equipment/list").equipments.Single(e => e.name == "w_0001" && e.equipCharaId == 1).level);
		Assert.Equal(4, OnServer<ItemModels>("/item/list").items.Single(i => i.name == "Magic stone").count);
		Assert.Equal(5000 - 25, OnServer<UserMyModel>("/user/my").my.money); // the coins the screen showed
	}

	[Fact]
	public void EnhanceTakesNoStartWithoutMaterialsAndRaisesTheLevelWithThem()
	{
		Assert.DoesNotContain(Isolated.Run(typeof(UiEquipmentTests), nameof(Enhance)), line => line.Contains("Audioclip is not found"));
	}

	/// Enhance from the equipment screen, the piece of that name picked as its base, each of the
	/// user's materials named tapped onto the scale once.
	static Menu_Kyoka EnhanceBase(string piece, params string[] materials)
	{
		FromEquipment("buttonKyoka");
		return PickBase(piece, materials);
	}

	/// Enhance opened: the piece of that name picked as its base, each of the user's materials named tapped onto the scale once.
	static Menu_Kyoka PickBase(string piece, params string[] materials)
	{
		Menu_Kyoka kyoka = Opened<Menu_Kyoka>();
		EquipPowerupWindow window = Field<PrefabLocator>(kyoka, "baseEquipmentSelectionWindowLocator").GetInstance<EquipPowerupWindow>();
		Tap(Field<PrefabLocator>(window, "listItemEquipmentLocator").GetInstance<ListItemEquipment>().GetComponent<EX2D_Button>());
		Equip_ScrollView list = Field<PrefabLocator>(kyoka, "_equipmentScrollViewLocator").GetInstance<Equip_ScrollView>();
		Tap(list.GetComponentsInChildren<ListItemEquipment>(true).First(i => i.equipment?.name == piece).GetComponent<EX2D_Button>());
		ItemsScrollView items = Field<PrefabLocator>(kyoka, "itemsScrollViewLocator").GetInstance<ItemsScrollView>();
		Button(kyoka, "ButtonStartKyoka"); // shown with the list of materials
		foreach (string name in materials)
		{
			ListItemItem item = items.GetComponentsInChildren<ListItemItem>(true).First(i => i.GetItemInfo().name == name);
			Until(() => items.IsDisplayed(item.GetItemInfo()), 5); // once the list has come in
			Tap(Field<EX2D_Button>(item, "button"));
		}
		return kyoka;
	}

	/// The enhance started: the shaker shakes the bottle until the server enhances the piece, then the result shows.
	static Menu_GouseiMain StartEnhance(Menu_Kyoka kyoka)
	{
		Tap(kyoka, "ButtonStartKyoka");
		Opened<Menu_GouseiShaker>();
		return GUIManager.GetMenu<Menu_GouseiMain>();
	}

	/// What the enhance's base window shows at that status (its "now/max").
	static string Status(Menu_Kyoka kyoka, string locator)
	{
		var icon = Field<PrefabLocator>(Field<PrefabLocator>(kyoka, "baseEquipmentSelectionWindowLocator").GetInstance<EquipPowerupWindow>(), locator).GetInstance<EquipmentStatusIconText>();
		return Field<TextMesh>(icon, "textValueMin").text + "/" + Field<TextMesh>(icon, "textValueMax").text;
	}

	/// The spare SS body's skill levels by the magic stone's skill experience, as the screen
	/// predicts; the result's skill level counts up to it, which the server keeps.
	static void SkillLevel()
	{
		Menu_Kyoka kyoka = EnhanceBase("b_0002_%s", "Magic stone");
		Assert.Equal("2/5", Status(kyoka, "nextSkillLevelIconTextLocator"));
		Menu_GouseiMain result = StartEnhance(kyoka);
		Func<string> level = () => result.GoseiResult_SkillLevel.transform.Find("LevelNum")?.GetComponent<exSpriteFont>()?.text;
		Until(() => level() == "2", 30);
		Assert.Equal("2", level());
		Assert.Equal(2, OnServer<EquipmentsModel>("/equipment/list").equipments.Single(e => e.name == "b_0002_%s").skillLevel);
	}

	[Fact]
	public void EnhanceRaisesABodysSkillLevelByTheMaterialsSkillExperience() { Isolated.Run(typeof(UiEquipmentTests), nameof(SkillLevel)); }

	/// The SS awakening item awakens the SS body once to its maximum: the second tapped is refused
	/// by the scale's count; the screen predicts the awakening, the result tells of it, the
	/// server keeps it and the second item.
	static void Awakening()
	{
		Menu_Kyoka kyoka = EnhanceBase("b_0002_%s", "SS awakening orb", "SS awakening orb");
		Assert.Equal(1, Field<PrefabLocator>(kyoka, "itemsSelectionScaleLocator").GetInstance<GouseiItemSelectionScale>().GetSelectedItems().Single().Value);
		Assert.Equal("1/1", Status(kyoka, "nextAwakeIconTextLocator"));
		StartEnhance(kyoka);
		string told = Plain(string.Format(GameString.GetString(Message.Common_msg.AWAKE_POWERUP), 10));
		Until(() => Plain(Field<TextMesh>(GUIManager.GetMenu<Dialog>(), "Description").text) == told, 30);
		Assert.Equal(told, Plain(Field<TextMesh>(GUIManager.GetMenu<Dialog>(), "Description").text));
		EquipmentModel body = OnServer<EquipmentsModel>("/equipment/list").equipments.Single(e => e.name == "b_0002_%s");
		Assert.Equal(new[] { 1, 10 }, new[] { body.awake, body.addedParamByAwake });
		Assert.Equal(1, OnServer<ItemModels>("/item/list").items.Single(i => i.name == "SS awakening orb").count);
	}

	[Fact]
	public void AnAwakeningItemAwakensAPieceOfItsRarityUpToItsMaximum() { Isolated.Run(typeof(UiEquipmentTests), nameof(Awakening)); }

	/// The upper item breaks the SS body's limit: the screen predicts one more awakening, which the
	/// server keeps and the enhance shows of the piece when the result is left (the back key; Home
	/// reached from the title).
	static void LimitBreak()
	{
		Tap(FromTheTitle(), "SoubiButton");
		Tap(Field<EX2D_Button>(Opened<Menu_Equipment>(), "buttonKyoka"));
		Menu_Kyoka kyoka = PickBase("b_0002_%s", "Limit breaker");
		Assert.Equal("0/2", Status(kyoka, "nextAwakeIconTextLocator"));
		Menu_GouseiMain result = StartEnhance(kyoka);
		Until(() => result.GoseiResult.activeInHierarchy, 30);
		Back();
		Opened<Menu_Kyoka>();
		Until(() => Status(kyoka, "currentAwakeIconTextLocator") == "0/2", 10);
		Assert.Equal("0/2", Status(kyoka, "currentAwakeIconTextLocator"));
		EquipmentModel body = OnServer<EquipmentsModel>("/equipment/list").equipments.Single(e => e.name == "b_0002_%s");
		Assert.Equal(new[] { 2, 0 }, new[] { body.maxAwakeNum, body.upperAwakeNum });
	}

	[Fact]
	public void AnUpperItemBreaksAnSSPiecesLimit() { Isolated.Run(typeof(UiEquipmentTests), nameof(LimitBreak)); }

	/// Synthesis from a recipe: the quest picked from Home, its battle won by the player's shots,
	/// drops the recipe's missing piece; its result shows the recipe completed with its weapon,
	/// which the server gives the user; the completion dialog's close pops no other screen.
	static void Recipe()
	{
		Tap(BattleTests.ToPartyConfirmation(), "ButtonQuestStart");
		BattleTests.Play(() => false);
		Menu_RecipeDetail detail = GUIManager.GetMenu<Menu_RecipeDetail>(false);
		RecipeCompDialog dialog = Field<GameObject>(detail, "m_CompDialog").GetComponent<RecipeCompDialog>();
		Until(() => dialog.CurrentState == EX2D_GUIController.State.Opened, 60);
		Assert.Equal(string.Format(GameString.GetString(Message.Common_msg.RECIPE_COMP_MSG), "w_0004"), Field<TextMesh>(dialog, "titleText").text);
		Assert.True(OnServer<RecipeModels>("/recipe/list").recipes.Single().isCompleted);
		Assert.Contains(OnServer<EquipmentsModel>("/equipment/list").equipments, e => e.name == "w_0004");
		// The dialog's button and the detail's close button let the result go on to its end.
		Assert.True(Field<bool>(BattleTests.Result(), "isFinishResultAnim"));
	}

	[Fact]
	public void ARecipeQuestsClearCompletesTheRecipeAndGivesItsWeapon()
	{
		Assert.DoesNotContain(Isolated.Run(typeof(UiEquipmentTests), nameof(Recipe), 300), line => line.Contains("Pop controller is not equal!!! m_CompDialog"));
	}
}
