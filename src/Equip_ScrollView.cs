/*
 * Fills and lays out a scrolling list of equipment or item icons and forwards sorting, filtering
 * and paging settings to an EquipmentScrollViewSorter taken from a PrefabLocator. LoadEquip
 * filters the equipment and stores the controller, tap handler and characters. It then sets up the
 * list item creator and the sorter, sorts to the first page and starts loading. UpdateEquip later
 * reuses that state. LoadItem and LoadGachaEquipments instead build list items directly in
 * coroutines run on the GUIManager singleton. Whenever the scroll view's transform changes,
 * ResizeViews moves the collision masks, background and buttons to fit around it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Equip_ScrollView : MonoBehaviour {

	public const string SORT_BUTTON_NAME	= "ButtonSort";
	public const string CONDITION_BUTTON_NAME = "ButtonCondition";

	private const float defaultBgWidth = 432.0f; // exSpriteBorderの初期サイズ
	private const float borderWidth	= 8.0f; //exSpriteBorderサイズ

	[SerializeField]
	private int m_limitItemCountInOnePage = 30;
	[SerializeField]
	private bool m_applyPage = true;

	public int limitItemCountInOnePage {
		get { return m_limitItemCountInOnePage; }
		set { m_limitItemCountInOnePage = value; }
	}

	public bool applyPage {
		get { return m_applyPage; }
		set { m_applyPage = value; }
	}

	private OnButtonPressedDelegate cachedTapEvent;
	private EX2D_GUIController cachedController;
	private Coroutine m_GachaCoroutine;

	public EX2D_ScrollView scrollView;

	[SerializeField]
	private EquipmentScrollViewListItemCreator listItemCreator;

	[SerializeField]
	private ListItemEquipment	listItemEquipmentPrefab;

	[SerializeField]
	private BoxCollider						collisionMaskHeader;
	[SerializeField]
	private BoxCollider						collisionMaskFooter;
	[SerializeField]
	private exSpriteBorder					backgroundBorder;
	[SerializeField]
	private exSprite[]						backgroundSprites;
	[SerializeField]
	private GameObject						buttonContainer;

	#region scroll view item parameter

	/// <summary>
	/// Characters from the last LoadEquip call; equipment cached here has already had plain entries
	/// and any active filters removed.
	/// </summary>
	private List<CharaModel> m_ChacheCharaModels;
	private List<EquipmentModel> m_CacheEquipments;
	#endregion

	[SerializeField]
	private PrefabLocator m_ScrollViewSorterLocator;
	/// <summary>
	/// Each access asks the locator again and returns null when no locator is assigned. Some
	/// methods here check for null and others call through it directly.
	/// </summary>
	private EquipmentScrollViewSorter ScrollViewSorter {
		get {
			if (m_ScrollViewSorterLocator == null) {
				return null;
			}
			return m_ScrollViewSorterLocator.GetInstance<EquipmentScrollViewSorter>();
		}
	}

	void Start() {
		scrollView.Helper.UpdateClipper(false);
		// From here on, any change to the scroll view's transform re-runs the layout in
		// ResizeViews.
		scrollView.ScrollViewTransformModified += this.ResizeViews;
	}

	public void SetlimitItemCountInOnePage(int limit) {
		ScrollViewSorter.SetlimitItemCountInOnePage(limit);
	}
	/// <summary>
	/// 装備リストの更新
	/// </summary>
	/// <param name="equipments"></param>
	public void UpdateEquip(List<EquipmentModel> equipments) {
		// Refreshes the list without changing the controller or tap handler, so the lambdas below
		// use the values cached by the last LoadEquip. The sorter is also only initialised there,
		// so LoadEquip must have run first.
		m_CacheEquipments = equipments.FindAll(c => c.IsPlain() == false);
		listItemCreator.Init(m_CacheEquipments
			, delegate(GameObject item, EquipmentModel equipment) {
				ApplyEquipmentModelToListItem(equipment, item.GetComponent<ListItemEquipment>(), cachedController, cachedTapEvent);
			}
			, delegate(GameObject item, EquipmentModel equipment) {
				// A list item matches a model when the ids of their equipment are equal.
				return item.GetComponent<ListItemEquipment>().equipment.id == equipment.id;
			}
			, listItemEquipmentPrefab.gameObject
		);
		ScrollViewSorter.SortByCurrentType();
		listItemCreator.StartLoad();

	}

	/// <summary>
	///  装備リストの読み込み
	/// </summary>
	/// <param name="equipments"></param>
	public void LoadEquip(List<EquipmentModel> equipments, CharaModels charaModels, EX2D_GUIController controller, OnListItemEquipmentSelected icon_select_event = null, OnButtonPressedDelegate icon_tapped_event = null, EQUIPMENT_FILTER_TYPE cond = EQUIPMENT_FILTER_TYPE.ALL, GENDER_FILTER_TYPE filterGender = GENDER_FILTER_TYPE.ALL, Action onLoadEquipFinished = null) {

		m_CacheEquipments 		= equipments;
		m_ChacheCharaModels		= charaModels.charas;
		cachedController		= controller;
		cachedTapEvent			= icon_tapped_event;

		//空の装備を消す
		m_CacheEquipments = m_CacheEquipments.FindAll(c => c.IsPlain() == false);
		// The filter enum's integer value is compared directly with the equipment's position. The
		// gender filter below is skipped when the weapon filter is active.
		if(cond != EQUIPMENT_FILTER_TYPE.ALL) {
			m_CacheEquipments = m_CacheEquipments.FindAll(c => c.position == (int)cond);
		}
		if(filterGender != GENDER_FILTER_TYPE.ALL && cond != EQUIPMENT_FILTER_TYPE.WEAPON) {
			m_CacheEquipments = m_CacheEquipments.FindAll (c => c.gender == (int)filterGender);
		}

		listItemCreator.Init(m_CacheEquipments
			, delegate(GameObject item, EquipmentModel equipment) {
				ApplyEquipmentModelToListItem(equipment, item.GetComponent<ListItemEquipment>(), controller, icon_tapped_event);
			}
			, delegate(GameObject item, EquipmentModel equipment) {
				return item.GetComponent<ListItemEquipment>().equipment.id == equipment.id;
			}
			, listItemEquipmentPrefab.gameObject
		);
		// The creator, page setting, item limit and IsEquiped predicate all go to the sorter
		// before SortByCurrentType. The sort to the first page then happens before StartLoad.
		listItemCreator.applyPage = this.applyPage;
		ScrollViewSorter.Init(scrollView, listItemCreator);
		ScrollViewSorter.SetlimitItemCountInOnePage(this.limitItemCountInOnePage);
		ScrollViewSorter.IsEquiped = delegate(EquipmentModel equip) {
			return IsEquiped(equip, charaModels);
		};
		ScrollViewSorter.SortByCurrentType(PageActionType.Min);
		listItemCreator.StartLoad();
		// The callback runs as soon as StartLoad returns.
		if(onLoadEquipFinished != null) {
			onLoadEquipFinished();
		}
	}

	/// <summary>
	/// Sets up one equipment icon according to the exact runtime type of the controller, so a
	/// subclass of these menus falls through to the final branch. Earlier press handlers are
	/// removed so that only icon_tapped_event stays attached.
	/// </summary>
	private void ApplyEquipmentModelToListItem(EquipmentModel model, ListItemEquipment listItemEquipment, EX2D_GUIController controller, OnButtonPressedDelegate icon_tapped_event) {
		listItemEquipment.UseTextureCache = true;
		listItemEquipment.SetEquipmentData(model);
		listItemEquipment.EnableStatusText(true);
		listItemEquipment.SwitchText(ScrollViewSorter.currentSortType);
		listItemEquipment.GetComponent<EX2D_Button>().RemovelAllDelegate();
		listItemEquipment.GetComponent<EX2D_Button>().SetOnPressedDelegate(icon_tapped_event);

		//アイコンの設定
		if(controller.GetType() == typeof(Menu_EquipmentChangeList)) {
			listItemEquipment.ButtonEnable(true);
			if(listItemEquipment.equipment.equipCharaId > -1) {
				listItemEquipment.SetEquiped(false);
				listItemEquipment.Mask.SetActive(false);
			}
			listItemEquipment.SetFavorite(model.favoriteStatus, false);
		} else if(controller.GetType() == typeof(Menu_Disintegration) || controller.GetType() == typeof(Menu_DisintMulti)) {
			if(listItemEquipment.equipment.equipCharaId > -1) {
				listItemEquipment.SetEquiped(false); //赤いマウントを消すため
			}
			listItemEquipment.SetFavorite((model.favoriteStatus == 1), (model.favoriteStatus == 1));
			if(listItemEquipment.IsEquiped || model.favoriteStatus == 1 || listItemEquipment.equipment.items.Count == 0) {
				listItemEquipment.ButtonEnable(false);
				listItemEquipment.Mask.SetActive(true);
			}
		} else if (controller.GetType () == typeof(Menu_Kyoka)) {
			if(listItemEquipment.equipment.equipCharaId > -1) {
				listItemEquipment.SetEquiped(false); //赤いマウントを消すため
			}
			listItemEquipment.SetFavorite(model.favoriteStatus, false);
		} else {
			if(listItemEquipment.equipment.equipCharaId > -1) {
				listItemEquipment.SetEquiped(true);
			}
			listItemEquipment.SetFavorite(model.favoriteStatus == 1, false);
			listItemEquipment.ButtonEnable(true);
			listItemEquipment.SetGrayScale(false);
		}
	}

	/// <summary>
	/// Loads the item.
	/// </summary>
	/// <param name="itemModels">Item models.</param>
	/// <param name="controller">Controller.</param>
	/// <param name="icon_select_event">Icon_select_event.</param>
	/// <param name="icon_tapped_event">Icon_tapped_event.</param>
	public void LoadItem(ItemModels itemModels, EX2D_GUIController controller, OnListItemEquipmentSelected icon_select_event = null, OnButtonPressedDelegate icon_tapped_event = null) {
		scrollView.Helper.Clear(true, true);

		//リストアイテムの作成
		Singleton<GUIManager>.I.StartCoroutine(AddListItems(itemModels.items, controller, icon_select_event, icon_tapped_event));

	}

	/// <summary>
	/// Sorts by rarity, highest first, and skips items with a count of zero or less. Those still
	/// advance i, so they count toward the pacing below.
	/// </summary>
	public IEnumerator AddListItems(List<ItemModel> items, EX2D_GUIController controller, OnListItemEquipmentSelected icon_select_event = null, OnButtonPressedDelegate icon_tapped_event = null) {
		// Negating the difference gives descending order. For rarity 5 against 3 the result is
		// -(5-3) = -2, so the rarity 5 item comes first.
		items.Sort(delegate(ItemModel itemA, ItemModel itemB) {
			return -(itemA.rarity - itemB.rarity);
		});

		for(int i = 0; i < items.Count; i++) {
			var targetItem = items[i];
			if(targetItem.count <= 0) {
				continue;
			}

			ListItemEquipment listItemEquipment	= Instantiate(listItemEquipmentPrefab) as ListItemEquipment;
			listItemEquipment.Reset();
			listItemEquipment.UseTextureCache =true;
			listItemEquipment.SetItemData(targetItem);
			listItemEquipment.SetNoText();
			listItemEquipment.SetCountText();

			listItemEquipment.ButtonEnable(true);
			listItemEquipment.GetComponent<EX2D_Button>().RemovelAllDelegate();
			listItemEquipment.GetComponent<EX2D_Button>().SetOnPressedDelegate(icon_tapped_event);
			scrollView.Helper.AddItem(listItemEquipment.gameObject);

			// The first 22 items (i = 0 to 21) are added in one frame. After that, one item is
			// added per frame.
			if(i > 20) {
				yield return null;
			}
		}
		// Content size and start position are recalculated only after every item has been added,
		// and then the scroll position is reset.
		scrollView.Helper.UpdateScrollContentSize();
		scrollView.Helper.UpdateStartPosition();
		scrollView.Helper.ScrollView.ResetScrollPos();
	}

	/// <summary>
	/// Loads the gacha equipments.
	/// </summary>
	/// <param name="equipments">Equipments.</param>
	/// <param name="onPressed">On pressed.</param>
	public void LoadGachaEquipments(List<EquipmentModel> equipments, Action<EquipmentModel> onPressed) {
		scrollView.Helper.Clear(true, true);
		scrollView.Helper.UpdateStartPosition();

		// AddGachaEquipments runs on GUIManager, so an earlier gacha load is stopped there as well
		// as any coroutines on this component.
		StopAllCoroutines();
		if(m_GachaCoroutine != null) {
			Singleton<GUIManager>.I.StopCoroutine(m_GachaCoroutine);
		}
		m_GachaCoroutine = Singleton<GUIManager>.I.StartCoroutine(AddGachaEquipments(equipments, onPressed));
	}

	/// <summary>
	/// Uses the same pacing as AddListItems but does not sort, does not skip any entries, and
	/// afterwards only updates the content size.
	/// </summary>
	public IEnumerator AddGachaEquipments(List<EquipmentModel> equipments, Action<EquipmentModel> onPressed) {
		for(int i = 0; i < equipments.Count; i++) {
			var targetItem = equipments[i];

			ListItemEquipment listItemEquipment	= Instantiate(listItemEquipmentPrefab) as ListItemEquipment;
			listItemEquipment.Reset();
			listItemEquipment.UseTextureCache =true;
			listItemEquipment.SetEquipmentData(targetItem);
			listItemEquipment.DeactivateAllCaption();
			listItemEquipment.SetMaterial (null);
			listItemEquipment.ShowGender ();

			listItemEquipment.ButtonEnable(true);
			listItemEquipment.RemoveAllDelegate();
			listItemEquipment.SetOnPressedDelegate(onPressed);
			scrollView.Helper.AddItem(listItemEquipment.gameObject);

			if(i > 20) {
				yield return null;
			}
		}
		scrollView.Helper.UpdateScrollContentSize();
	}

	/// <summary>
	/// アイテムを一つ削除
	/// </summary>
	/// <param name="ListItem"></param>
	public void RemoveItem(GameObject ListItem) {
		// The item is taken out of the helper and deactivated, not destroyed.
		scrollView.Helper.RemoveItem(ListItem, false);
		ListItem.gameObject.SetActive(false);

	}

	public void Open(EX2D_GUIController controller, bool use_sort = false, bool use_condition = false) {
		gameObject.SetActive(true);

		// scrollView is checked for null here, yet the next line reads it unconditionally.
		if(scrollView != null) {
			scrollView.Panel = controller;
		}
		if(scrollView.Helper != null) {
			scrollView.Helper.UpdateClipper(false);
		}

		if(ScrollViewSorter != null) {
			// With use_sort set, the list is re-sorted and returns to the first page.
			if(use_sort) {
				ScrollViewSorter.SortByCurrentType(PageActionType.Min);
			}
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close(bool clear = true) {
		// The clear flag is passed on to the helper's Clear before the view is hidden.
		Debug.Log("[EquipScroll]Close " + clear);
		scrollView.Helper.Clear(clear);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// スクロール中かどうかを取得
	/// </summary>
	/// <returns></returns>
	public bool IsScroll() {
		if(scrollView == null) {
			return false;
		}

		return scrollView.IsScrolling();
	}

	public void ShowDetail(EX2D_Button iButton, Action oncomplete) {
	}

	/// <summary>
	/// Moves each direct child by the offset while this object stays in place, then refreshes the
	/// clipper for the new positions.
	/// </summary>
	public void SetOffset(Vector3 offset) {
		foreach(Transform t in transform) {
			t.localPosition += offset;
		}

		if(scrollView.Helper != null) {
			scrollView.Helper.UpdateClipper(false);
		}

	}

	/// <summary>
	/// Add available the filter button type. it is appeared, when sorting equipments
	/// </summary>
	/// <param name="filterType">Filter type.</param>
	public void AddAvailableFilterType(EQUIPMENT_FILTER_TYPE filterType) {
		ScrollViewSorter.AddAvailableFilterType(filterType);
	}
	/// <summary>
	/// Adds the available sort type.
	/// </summary>
	/// <param name="sortType">Sort type.</param>
	public void AddAvailableSortType(EQUIPMENT_SORT_TYPE sortType) {
		ScrollViewSorter.AddAvailableSortType(sortType);
	}
	/// <summary>
	/// Enables the button filter.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void EnableButtonFilter(bool enable) {
		ScrollViewSorter.showFilterButton = enable;
	}
	/// <summary>
	/// Enables the button sort.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void EnableButtonSort(bool enable) {
		ScrollViewSorter.showSortButton = enable;
	}
	/// <summary>
	/// Resets the sorter.
	/// </summary>
	public void ResetSorter() {
		ScrollViewSorter.ResetSorter();
	}
	/// <summary>
	/// Enables the sorter.
	/// </summary>
	/// <param name="filter">If set to <c>true</c> filter.</param>
	/// <param name="sort">If set to <c>true</c> sort.</param>
	public void EnableSorter(bool filter, bool sort) {
		ScrollViewSorter.EnableButton(filter, sort);
	}
	/// <summary>
	/// Enables the page.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void EnablePage(bool enable) {
		ScrollViewSorter.EnablePage(enable);
	}

	public void ResizeViews() {
		ResizeViews(scrollView);
	}

	/// <summary>
	/// The header mask's bottom edge is placed on the top edge of the scroll view, and the footer's
	/// top edge on its bottom edge. For example, with the view at y 0, height 400 and a mask 100
	/// high, the header goes to 0 + 200 + 50 = 250 and the footer to -250.
	/// </summary>
	void ResizeViews(EX2D_ScrollView s) {
		Vector2 size = scrollView.ScrollViewSize;

		//コリジョンマスク表示領域のサイズ変更
		if(collisionMaskHeader != null) {
			Vector3 collisionMaskPos = collisionMaskHeader.transform.localPosition;
			Vector3 collisionMaskSize = collisionMaskHeader.size;

			collisionMaskHeader.transform.localPosition = new Vector3(
				collisionMaskPos.x
				, scrollView.transform.localPosition.y + size.y / 2 + collisionMaskSize.y / 2
				, collisionMaskPos.z
			);
		}
		if(collisionMaskFooter != null) {
			Vector3 collisionMaskPos = collisionMaskFooter.transform.localPosition;
			Vector3 collisionMaskSize = collisionMaskFooter.size;

			collisionMaskFooter.transform.localPosition = new Vector3(
				collisionMaskPos.x
				, scrollView.transform.localPosition.y - size.y / 2 - collisionMaskSize.y / 2
				, collisionMaskPos.z
			);
		}

		//背景の高さを変更
		float width = scrollView.ScrollViewSize.x + borderWidth * 2;
		// The background extends past the scroll view by borderWidth on each side. A view 416 wide
		// becomes 416 + 8 × 2 = 432.
		float height = scrollView.ScrollViewSize.y + borderWidth * 2;

		if(backgroundBorder != null) {
			backgroundBorder.width = width;
			backgroundBorder.height = height;
			backgroundBorder.Commit();

			Vector3 bgPos = backgroundBorder.transform.localPosition;
			backgroundBorder.transform.localPosition = new Vector3(
				bgPos.x
				, scrollView.transform.localPosition.y
				, bgPos.z
			);
		}
		foreach(var background in backgroundSprites) {
			background.width = width;
			background.height = height;
			background.Commit();
		}

		//ソートとボタンの移動
		if(ScrollViewSorter) {
			ScrollViewSorter.UpdateSize(width);
		}
		// The button container is placed on the background's bottom edge, which is half the padded
		// height below its local origin.
		if(buttonContainer != null) {
			buttonContainer.transform.localPosition = new Vector3(0, -height / 2, buttonContainer.transform.localPosition.z);
		}

		scrollView.Helper.UpdateClipper(false);
	}

	public void UpdateClipper(bool force = false) {
		scrollView.Helper.UpdateClipper(force);
	}


	/// <summary>
	/// Returns true if any character's weapon, head or body has the same id as equip. Empty slots
	/// are skipped.
	/// </summary>
	private bool IsEquiped(EquipmentModel equip, CharaModels charas) {
		foreach(var chara in charas.charas) {
			if(chara.weapon != null && chara.weapon.id == equip.id) {
				return true;
			}
			if(chara.head != null && chara.head.id == equip.id) {
				return true;
			}
			if(chara.body != null && chara.body.id == equip.id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unity calls this in the editor, so the layout can be previewed while editing. During play
	/// mode it returns at once.
	/// </summary>
	void OnDrawGizmos() {
		if(Application.isPlaying) {
			return;
		}
		ResizeViews(scrollView);
	}
}
