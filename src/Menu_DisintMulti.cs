/*
 * Runs a screen for breaking down several equipment pieces at once. It loads character, equipment,
 * item and element data from the server, lets the player pick up to m_SelectMaxCount pieces from a
 * scrollable equipment list, previews what each piece yields, and sends the chosen ids for
 * reduction. Control moves between two groups: m_RunGrp shows the filled slots, the summed yield
 * list and the start button, while m_SelectGrp shows the equipment list and a preview of the last
 * picked piece. m_SelectedEquipList is the selection every handler shares, and
 * m_SelectedEquipListOld is the copy restored on cancel or escape. Pressing OK sums the yields
 * into m_SendItemModels and m_SendElementModels, which the reduce request later uses to update the
 * local item and element caches and to size the sound effect burst.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class Menu_DisintMulti : EX2D_GUIController
{
		private const string BASE_ITEM_NAME = "ListItemBase";

		[SerializeField]
		private EX2D_ScrollView_Helper m_ScrollViewHelper;

		//! @name インスタンス
		//@{
		
		[SerializeField]
		private PrefabLocator _scrollViewLocator;

		private Equip_ScrollView m_ScrollViewInstance
		{
				// The equipment list is not held directly; it is fetched from the locator on every
				// access, so it is only usable once the locator has an instance.
				get { return _scrollViewLocator.GetInstance<Equip_ScrollView>(); }
		}
		
		//@}
		
		//! @name プレファブ
		//@{

		[SerializeField]
		private ListItemEquipment m_ListItemEquipPrefab;
		
		//@}
		
		//! @name 生成したオブジェクトのキャッシュ
		//@{
		
		private ListItemEquipment m_SelectEquipInfo;

		/// <summary>
		/// Slot items shown in m_RunGrp, one per non-null locator in m_BaseItemLocatorList, built
		/// once by SetupEquipLocator. The ButtonOk handler indexes this list up to
		/// m_SelectMaxCount, so it must hold at least that many entries.
		/// </summary>
		[SerializeField]
		private List<ListItemEquipment> m_EquipItemList = new List<ListItemEquipment>();

		[SerializeField]
		private Transform m_BaseItemLocator;

		[SerializeField]
		private Transform m_BaseItemLocatorParent;

		//@}
		
		//! @name ロケーター
		//@{
		[SerializeField]
		private List<Transform> m_BaseItemLocatorList;
		
		[SerializeField]
		private Transform m_SelectEquipInfoLocator;

		[SerializeField]
		private List<Transform> m_ReduceItemLocatorList;
		
		//@}
		[SerializeField]
		private Transform m_RunGrp;

		[SerializeField]
		private Transform m_SelectGrp;


		[SerializeField]
		private EX2D_Button m_ButtonStart;

		[SerializeField]
		private EX2D_Button m_ButtonDetail;

		[SerializeField]
		private EX2D_Button m_ButtonDetailLandscape;

		[SerializeField]
		private GameObject m_SelectCaption;

		
		/// <summary>
		/// The current selection in pick order; position i here is shown in slot i and is labelled
		/// "(i+1)/max" in the list.
		/// </summary>
		[SerializeField]
		private List<EquipmentModel> m_SelectedEquipList = new List<EquipmentModel>();

		/// <summary>
		/// Snapshot taken when the list opens, copied back into m_SelectedEquipList on cancel or
		/// escape so that picks made in the list are discarded.
		/// </summary>
		private List<EquipmentModel> m_SelectedEquipListOld = new List<EquipmentModel>();

		/// <summary>
		/// Preview slots under m_ReduceItemLocatorList that show the yields of the most recently
		/// picked equipment.
		/// </summary>
		[SerializeField]
		private List<ListItemEquipment> m_ReduceItemList = new List<ListItemEquipment>();

		/// <summary>
		/// Upper bound on selected pieces; OnBaseEquipmentSelected refuses further picks once the
		/// selection reaches this count.
		/// </summary>
		[SerializeField]
		private int m_SelectMaxCount = 8;

		private EquipmentsModel m_EquipmentsModel;
		private ItemModels m_ItemModels;
		private ElementModels m_ElementModels;
		private CharaModels m_CharaModels;

		/// <summary>
		/// Summed yields of the confirmed selection, set by UpdateItemScrollView and read by
		/// RequestReduce after the server confirms the reduction.
		/// </summary>
		private ItemModels m_SendItemModels;
		private ElementModels m_SendElementModels;

	[SerializeField]
	private ItemMaterial DisintItemPrefab;

		[SerializeField]
		private float seMinInterval;
		[SerializeField]
		private float seMaxInterval;
		[SerializeField]
		private float seMaxDuration;
		[SerializeField]
		private float seMinPitch;
		[SerializeField]
		private float seMaxPitch;

		/// <summary>
		/// When true, the next opening of the equipment list reloads its rows from
		/// m_EquipmentsModel; it is set after loading and before each reduce request, and cleared
		/// when the reload starts.
		/// </summary>
		private bool updateList = false;
		
		protected override void LoadAPIData()
		{
				// Runs before the slots are cleared below, because that step calls
				// SetEmptyEquipment on every entry of m_EquipItemList.
				SetupEquipLocator();
				
				GUIManager.GetMenu<Menu_Face>().Close("None");
				
				GUIManager.OpenFooter(this, OnEscape, () =>
				                      {
						ShowHome(OnReturnHome);
				}
				                      );

				GUIManager.SetFooterKey("Disintegration");

				// Resets both scroll views, the selection, the yields and the group visibility so
				// the screen starts empty on each load.
				m_ScrollViewInstance.scrollView.Helper.Clear(true, false);				
				m_ScrollViewHelper.Clear(true, false);
				m_SelectedEquipList.Clear();
				m_SelectedEquipListOld.Clear();
				m_SendItemModels = null;
				m_SendElementModels = null;
				m_SelectCaption.SetActive(true);
				m_RunGrp.gameObject.SetActive(true);			
				m_SelectGrp.gameObject.SetActive(true);
				m_ButtonDetail.gameObject.SetActive(true);
				m_ButtonDetailLandscape.gameObject.SetActive(true);

				m_EquipItemList.ForEach(item => item.SetEmptyEquipment());

				// キャラモデル取得.
				++m_ConnectCount;
				// The four loads are chained: characters, then equipment, then items, then
				// elements. Each one starts only after the previous one succeeded. m_ConnectCount
				// is raised before each request and m_LoadSuccessCount after each success. An
				// error stops the chain through LoadingErrorOccured.
				HTTPRequest2.I.RequestAPI<CharaModels>("/chara/list",
				                                       (CharaModels chara_model) =>
				                                       {
						if(chara_model.IsError())
						{
								LoadingErrorOccured(chara_model);
								return;
						}

						++m_LoadSuccessCount;
						m_CharaModels = chara_model;
						
						// 装備一覧取得.
						++m_ConnectCount;
						HTTPRequest2.I.RequestAPI<EquipmentsModel>("/equipment/list",
						                                           (EquipmentsModel equipments) =>
						                                           {
								if(equipments.IsError())
								{
										LoadingErrorOccured(equipments);
										return;
								}

								++m_LoadSuccessCount;
								m_EquipmentsModel = equipments;
								
								// アイテム一覧取得.
								++m_ConnectCount;

								Singleton<LocalCacheManager>.I.Items.Clear();
								HTTPRequest2.I.RequestAPI<ItemModels>("/item/list",
								                                      (items) =>
								                                      {
										if(items.IsError())
										{

												LoadingErrorOccured(items);
												return;
										}

										++m_LoadSuccessCount;
		
										m_ItemModels = items;

										++m_ConnectCount;
										
										Singleton<LocalCacheManager>.I.Elements.Clear();
										// Elements come from the local cache manager rather than a
										// direct request, and the callback counts a success
										// without checking for an error.
										Singleton<LocalCacheManager>.I.Elements.get((ElementModels elements) =>
								                                                {
												++m_LoadSuccessCount;
												m_ElementModels = elements;
												
											});


								});
						});
				});


				base.LoadAPIData();
		}

		/// <summary>
		/// A failed load leaves the screen through the same path as the escape key, and returning
		/// true reports the failure as handled.
		/// </summary>
		protected override bool OnLoadDataFailed()
		{
				OnEscape();
				return true;
		}

		protected override void OnLoadedData()
		{
				GUIManager.GetMenu<Menu_Title>().SetPositionUpper();
				GUIManager.GetMenu<Menu_Title>().Open();
				
				// Both buttons start disabled: start waits for a confirmed selection with yields,
				// and detail waits for a picked piece.
				SetEnableStartButton(false);
				SetEnableDetailButton(false);

				_scrollViewLocator.gameObject.SetActive(false);
				m_ScrollViewInstance.gameObject.SetActive(false);

				// Limits the list's sort options to six types and its filters to all, weapon, body
				// and head.
				if(m_ScrollViewInstance != null)
				{
						m_ScrollViewInstance.ResetSorter();
						m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.ATK);
						m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.DEF);
						m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.HP);
						m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.LEVEL);
						m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.RARITY);
						m_ScrollViewInstance.AddAvailableSortType(EQUIPMENT_SORT_TYPE.GENDER);
						m_ScrollViewInstance.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.ALL);
						m_ScrollViewInstance.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.WEAPON);
						m_ScrollViewInstance.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.BODY);
						m_ScrollViewInstance.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.HEAD);
				}

				// The screen opens on the slot view; the selection list appears only after a slot
				// is tapped.
				m_RunGrp.gameObject.SetActive(true);
				m_SelectGrp.gameObject.SetActive(false);

				updateList = true;
		}
		
		public override void OnOpened()
		{
				base.OnOpened();
		}

		public override void OnClosed()
		{
				base.OnClosed();

		       // Drops the equipment, item and element entries of the local cache when the screen
		       // closes.
		       Singleton<LocalCacheManager>.I.Equipments.Clear();
		         Singleton<LocalCacheManager>.I.Items.Clear();
		         Singleton<LocalCacheManager>.I.Elements.Clear();
		}
		
		public override void OnEscape()
		{
				// While the equipment list is visible, escape works like ButtonCancel: it restores
				// the snapshot and returns to the slot view. Otherwise it transitions to
				// Menu_Equipment, closing the list and moving the title down during the
				// transition.
				if(m_SelectGrp.gameObject.activeInHierarchy)
				{
						// リスト一覧を閉じる.
						m_SelectedEquipList = new List<EquipmentModel>(m_SelectedEquipListOld);

						CloseListView();
				}
				else
				{
						Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_Equipment>(), () =>
						                                     {
								if(m_ScrollViewInstance != null)
								{
										m_ScrollViewInstance.Close(true);
								}
								GUIManager.GetMenu<Menu_Title>().SetPositionLower();

						}, () =>
						                                     {
								
						}, "bg_party", false, true);
				}
		}
		
		public override void OnOrientationChanged(OrientationManager.Orientation orientation)
		{
				base.OnOrientationChanged(orientation);
				
				// Refreshes the list's clipping area for the new layout; the ListItemLocators
				// handler calls this method too after showing the selection group.
				m_ScrollViewInstance.UpdateClipper(true);
		}

		private void OnReturnHome()
		{

		}

		/// <summary>
		/// Renumbers the selection badges in the list in two passes. The first pass clears the
		/// badge and highlight of every row that is neither equipped nor favourited. The second
		/// pass finds the row of each selected piece by id and sets its label from the loop index
		/// plus one and m_SelectMaxCount. It is called after a removal so that later picks show
		/// their shifted positions.
		/// </summary>
		private void UpdateSelectItemNumber()
		{
				m_ScrollViewInstance.scrollView.Helper.UpdateListItems((GameObject obj) =>
				                                                       {
						var listitem = obj.GetComponent<ListItemEquipment>();
						if(listitem != null && listitem.IsEquiped == false && listitem.equipment.favoriteStatus == 0)
						{
								listitem.SetSelectedNum(false, string.Empty);
								listitem.SetSelected(false);
						}

				});

				for(int i = 0 ; i < m_SelectedEquipList.Count ; ++i)
				{
						var tmp = m_SelectedEquipList[i];

						m_ScrollViewInstance.scrollView.Helper.UpdateListItems((GameObject obj) =>
						                                                       {
								var listitem = obj.GetComponent<ListItemEquipment>();
								if(listitem != null && listitem.equipment.id == tmp.id)
								{
										listitem.SetSelectedNum(true, (i + 1).ToString() + "/" + m_SelectMaxCount.ToString());
										listitem.SetSelected(true);
								}								
						});
				}
		}

		/// <summary>
		/// Buttons are dispatched by their GameObject name. Handled cases fall through to the base
		/// handler, while unknown names return early without it.
		/// </summary>
		public override void OnButtonPressed(EX2D_Button iButton)
		{
        switch(iButton.name)
				{
				case "ButtonFilter":
				case "ButtonSort":
						// A new filter or sort reorders the rows, so the list jumps back to its
						// top.
						m_ScrollViewInstance.scrollView.ResetScrollPos();
						break;

				// Opening the list swaps the groups and snapshots the selection for cancel. The
				// rows are rebuilt from m_EquipmentsModel only when updateList is set, with input
				// disabled until LoadEquip reports completion; otherwise the existing rows are
				// shown at once.
				case "ListItemLocators":
						if(m_SelectGrp.gameObject.activeInHierarchy == false)
						{
								m_RunGrp.gameObject.SetActive(false);
								m_SelectGrp.gameObject.SetActive(true);
								OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);
								
								_scrollViewLocator.gameObject.SetActive(true);

								m_SelectedEquipListOld = new List<EquipmentModel>(m_SelectedEquipList);

								Action loadedAction = () =>
								{
										m_ScrollViewInstance.gameObject.SetActive(true);
										m_ScrollViewInstance.enabled = true;
										m_ScrollViewInstance.Open(this, true);
										m_ScrollViewInstance.ResizeViews();
										m_ScrollViewInstance.UpdateClipper(true);

										List<GameObject> items = m_ScrollViewInstance.scrollView.Helper.Items;
										// Silences the default click of every row button, because
										// OnBaseEquipmentSelected plays its own click only when a
										// pick actually toggles.
										var btnitems = items.ConvertAll<EX2D_Button>(obj => obj.GetComponent<EX2D_Button>()).FindAll(btn => btn != null);
										btnitems.ForEach(b => b.UseClickSound = false);

										// Reapplies the badges from m_SelectedEquipList, since
										// reused or reloaded rows may not reflect the current
										// selection.
										UpdateSelectItemNumber();
										ControllerEnabled = true;
								};

								if(updateList)
								{
										updateList = false;
										ControllerEnabled = false;
										m_ScrollViewInstance.LoadEquip(m_EquipmentsModel.equipments, m_CharaModels, this, null, OnBaseEquipmentSelected, EQUIPMENT_FILTER_TYPE.ALL, GENDER_FILTER_TYPE.ALL, () =>
										                               {
												loadedAction.Invoke();
										});
								}
								else
								{
										loadedAction.Invoke();
								}
						}
						break;

				case "ButtonOk":
						{
								// Copies the selection into the first m_SelectMaxCount slots and
								// empties the rest, e.g. with 3 picks slots 0 to 2 get equipment
								// and the others are cleared.
								for(int i = 0; i < m_SelectMaxCount; ++i)
								{
										var equipitem = m_EquipItemList[i];
										EquipmentModel equip = null;
										if(i < m_SelectedEquipList.Count) {
												equip = m_SelectedEquipList[i];
										}
										if(equip != null)
										{
												equipitem.SetEquipmentData(equip);
										}
										else
										{
												equipitem.SetEmptyEquipment();
										}
								}
								
								CloseListView();


								List<ItemModel> update_item_list = new List<ItemModel>();
								update_item_list.Clear();
								List<ElementModel> update_elem_list = new List<ElementModel>();
								update_elem_list.Clear();
								// Sums the yields of all selected pieces by id. If two pieces each
								// yield item 5 with count 2, the result holds one item 5 with
								// count 4. The first occurrence of an id is cloned, so the later
								// += changes the copy and not the equipment's own list.
								bool canStart = (m_SelectedEquipList.Count > 0);
								if(canStart)
								{
										m_SelectedEquipList.ForEach(equip => {
												var tmp = (ItemModel[])equip.items.ToArray().Clone();
												var items = tmp.ToList();
												if(items != null && items.Count > 0)
												{
														items.ForEach(item => 
														                           {
																var elm = update_item_list.Find (m => m.id == item.id);
																if(elm != null) 
																{
																		elm.count += item.count;
																} else {
																		update_item_list.Add(item.Clone());
																}
														});
												}

												if(equip.outElements != null)
												{
														var tmpElem = (ElementModel[])equip.outElements.ToArray().Clone();
														var elements = tmpElem.ToList();
														if(elements != null && elements.Count > 0)
														{
																elements.ForEach(item => 
														             {
																		var elm = update_elem_list.Find (m => m.id == item.id);
																		if(elm != null) 
																		{
																				elm.count += item.count;
																		} else {
																				update_elem_list.Add(item.Clone());
																		}
																});
														}
												}
										});
										var uitems = new ItemModels(update_item_list);
										var uelements = new ElementModels(update_elem_list);
										UpdateItemScrollView(uitems, uelements);
										// Start is enabled only when the summed items are not
										// empty; elements alone do not enable it.
										canStart = update_item_list.Count > 0;
								} else {
										// With nothing selected, the yield list is cleared and
										// both send models become null.
										UpdateItemScrollView(null, null);
								}
								
								SetEnableStartButton(canStart);
								
								m_ScrollViewHelper.ScrollView.ResetScrollPos();
								
						}
						break;

				case "ButtonCancel":
						// Discards picks made since the list opened by restoring the snapshot.
						m_SelectedEquipList = new List<EquipmentModel>(m_SelectedEquipListOld);
						CloseListView();
						break;

				case "ButtonStart":
						// Marks the list for a reload, because the reduced pieces are removed from
						// m_EquipmentsModel when the request succeeds.
						updateList = true;
						RequestReduce();
						break;

				case "ButtonDetail":
						// Opens the detail panel only when the preview's material image is active,
						// which requires a piece shown in m_SelectEquipInfo.
						if(m_SelectEquipInfo.MaterialImage.gameObject.activeInHierarchy == true)
						{
								var detailMenu = GUIManager.GetMenu<Menu_EquipmentDetail>();
								detailMenu.SetEquipmentInfo(this, m_SelectEquipInfo.equipment, true, true, true);
								detailMenu.OpenPanel();
						}
						break;

				default:
						return;
				}
				
				base.OnButtonPressed(iButton);
		}

		protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
		{
				// Passes the drag to whichever scroll view belongs to the visible group: the yield
				// list in m_RunGrp, or the equipment list in m_SelectGrp once its panel exists.
				if(m_RunGrp.gameObject.activeInHierarchy == true)
				{
						m_ScrollViewHelper.ScrollView.Scroll(inputPosition, deltaPosition);
				}
				else if(m_SelectGrp.gameObject.activeInHierarchy == true
				   && m_ScrollViewInstance.scrollView.Panel != null)
				{
						m_ScrollViewInstance.scrollView.Scroll(inputPosition, deltaPosition);
				}
				return base.OnTouchMoved(inputPosition, deltaPosition);
		}

		private void OpenListView()
		{

		}

		// 装備選択画面を閉じる.
		private void CloseListView()
		{

				// cnt advances only for non-null slots, so null entries do not consume a selected
				// piece.
				int cnt = 0;
				m_EquipItemList.ForEach((listitem) =>
				{
						if(listitem != null)
						{
								if(m_SelectedEquipList.Count > cnt)
								{
										listitem.SetEquipmentData(m_SelectedEquipList[cnt]);

								}
								else
								{
										listitem.SetEmptyEquipment();
								}
								++cnt;
						}
				});

				// The selection hint caption is shown only while nothing is selected.
				m_SelectCaption.SetActive(m_SelectedEquipList.Count <= 0);
				m_ScrollViewInstance.Close(true);

				// Clears the preview piece and its yield slots so the next opening of the list
				// starts without a stale preview.
				m_SelectEquipInfo.DeactivateAllCaption();
				m_SelectEquipInfo.SetEmptyEquipment();
				SetReduceItemsDetail(null);

				m_SelectGrp.gameObject.SetActive(false);
				
				m_RunGrp.gameObject.SetActive(true);
		}


		//! @name イベント
		//@{
		
		// 装備アイテム選択.
		private void OnBaseEquipmentSelected(EX2D_Button iButton)
		{
				// Taps that end a scroll gesture are ignored so dragging the list does not toggle
				// picks.
				if(m_ScrollViewInstance.IsScroll() == true) { return; }
				
				ListItemEquipment listitem = iButton.GetComponent<ListItemEquipment>(); 
				EquipmentModel equip = listitem.equipment; 
				if (equip == null)
				{
						return;
				}
				
				// Selection is matched by equipment id, so tapping a selected row removes it
				// instead of adding a duplicate.
				EquipmentModel selectequip = m_SelectedEquipList.Find(e => e.id == equip.id);
				if (selectequip == null)
				{
						// A new pick is refused once the selection is full, e.g. a ninth tap when
						// m_SelectMaxCount is 8.
						if (m_SelectedEquipList.Count >= m_SelectMaxCount)
						{
								return;
						}

						EquipmentModel tmp = listitem.equipment;
						m_SelectedEquipList.Add(tmp);
						
						// The new piece goes to the end of the selection, so its badge is the new
						// count, e.g. the third pick reads "3/8".
						listitem.SetSelectedNum(true, (m_SelectedEquipList.Count).ToString() + "/" + m_SelectMaxCount.ToString());
						listitem.SetSelected(true);
						// The last picked piece and its yields are previewed in m_SelectEquipInfo
						// and the reduce slots.
						m_SelectEquipInfo.SetEquipmentData(null, equip, null, false, true);
						SetReduceItemsDetail(equip.items, equip.outElements);


						SetEnableDetailButton(true);
				}
				else
				{
						listitem.SetSelectedNum(false, string.Empty);
						listitem.SetSelected(false);
						m_SelectedEquipList.Remove(selectequip);
						m_SelectEquipInfo.SetEmptyEquipment();
						SetReduceItemsDetail(null);
						SetEnableDetailButton(false);
						// Removing a piece shifts every later entry down one place, so all badges
						// are recomputed.
						UpdateSelectItemNumber();
				}
				
				Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Click);
		}
		
		
		//@}
		
		private void SetupEquipLocator()
		{
				// Builds the slots only once; later loads reuse the objects already in
				// m_EquipItemList.
				if(m_EquipItemList.Count > 0) { return; }
				
				foreach(var locator in m_BaseItemLocatorList)
				{
						if (locator == null) { continue; }
						
						// Each slot is a prefab instance parented under its locator with its local
						// transform reset; names are numbered with two digits, e.g.
						// "ListItemEquipment_00".
						var newlistitem = UnityEngine.Object.Instantiate(m_ListItemEquipPrefab) as ListItemEquipment;
						if(newlistitem != null)
						{
								newlistitem.transform.parent = locator;
								newlistitem.transform.ClearLocal();
								newlistitem.Reset();
								newlistitem.SetEmptyEquipment();
								newlistitem.name = "ListItemEquipment_" + m_EquipItemList.Count.ToString("D2");
								m_EquipItemList.Add(newlistitem);
						}
				}

				// The single preview item used while the list is open.
				m_SelectEquipInfo = UnityEngine.Object.Instantiate(m_ListItemEquipPrefab) as ListItemEquipment;
				if(m_SelectEquipInfo != null)
				{
						var trans = m_SelectEquipInfo.transform;
						trans.parent = m_SelectEquipInfoLocator;
						trans.ClearLocal();
						m_SelectEquipInfo.DeactivateAllCaption();
						m_SelectEquipInfo.SetEmptyEquipment();
				}

				// 削除対象用装備
				m_ReduceItemList = new List<ListItemEquipment>();
				// m_ReduceItemList is replaced here, so its size follows the number of non-null
				// entries in m_ReduceItemLocatorList.
				foreach(var locator in m_ReduceItemLocatorList)
				{
						if (locator == null) { continue; }
						
						var newlistitem = UnityEngine.Object.Instantiate(m_ListItemEquipPrefab) as ListItemEquipment;
						if(newlistitem != null)
						{
								newlistitem.transform.parent = locator;
								newlistitem.transform.ClearLocal();
								newlistitem.Reset();
								newlistitem.SetEmptyEquipment();
								newlistitem.name = "ListItemEquipment_" + m_EquipItemList.Count.ToString("D2");
							
				              m_ReduceItemList.Add(newlistitem);
						}
				}
		}
		
		private void SetEnableStartButton(bool state)
		{
				// The start button stays visible in both states; disabling turns it grey and
				// blocks presses.
				m_ButtonStart.gameObject.SetActive(true);
				m_ButtonStart.SetGrayScale(!state);
				m_ButtonStart.ButtonEnable = state;
		}

		private void SetEnableDetailButton(bool state)
		{
				m_ButtonDetail.ButtonEnable = state;
				m_ButtonDetailLandscape.ButtonEnable = state;
		}

		/// <summary>
		/// Rebuilds the yield list in a fixed order: items for which canAwake is true, then
		/// elements, then the remaining items. The given models are stored for RequestReduce. Every
		/// row is display only, with its button disabled.
		/// </summary>
		private void UpdateItemScrollView(ItemModels items, ElementModels elements)
		{
				m_ScrollViewHelper.Clear(true, false);

				if(items == null)
				{
						m_SendItemModels = null;
				}
				else
				{
						var rareItems = items.items.FindAll(item => item.canAwake(item.rarity));
						foreach(var item in rareItems)
						{
								var newlistitem = UnityEngine.Object.Instantiate(m_ListItemEquipPrefab) as ListItemEquipment;
								if(newlistitem != null)
								{
										newlistitem.DeactivateAllCaption();
										newlistitem.SetItemData(item);
										newlistitem.Reset();
										newlistitem.SetCountText();
										newlistitem.IsSelected = false;		
										var btn = newlistitem.GetComponent<EX2D_Button>();
										if(btn != null)
										{
												btn.ButtonEnable = false;
										}
										m_ScrollViewHelper.AddItem(newlistitem.gameObject, false);
								}
						}
				}

				// A missing element model or a null element list clears the stored element yields.
				if(elements == null || elements.elements == null)
				{
						m_SendElementModels = null;	
				}
				else
				{				

						foreach(var element in elements.elements)
						{
								var newlistitem = UnityEngine.Object.Instantiate(m_ListItemEquipPrefab) as ListItemEquipment;
								if(newlistitem != null)
								{
										newlistitem.DeactivateAllCaption();
										newlistitem.SetElementData(element);
										newlistitem.Reset();
										newlistitem.SetCountText();
										newlistitem.IsSelected = false;		
										var btn = newlistitem.GetComponent<EX2D_Button>();
										if(btn != null)
										{
												btn.ButtonEnable = false;
										}
										m_ScrollViewHelper.AddItem(newlistitem.gameObject, false);
								}
						}
				}
				if(items != null)
				{
						var normalItems = items.items.FindAll(item => item.canAwake(item.rarity) == false);
						foreach(var item in normalItems)
						{
								var newlistitem = UnityEngine.Object.Instantiate(m_ListItemEquipPrefab) as ListItemEquipment;
								if(newlistitem != null)
								{
										newlistitem.DeactivateAllCaption();
										newlistitem.SetItemData(item);
										newlistitem.Reset();
										newlistitem.SetCountText();
										newlistitem.IsSelected = false;		
										var btn = newlistitem.GetComponent<EX2D_Button>();
										if(btn != null)
										{
												btn.ButtonEnable = false;
										}
										m_ScrollViewHelper.AddItem(newlistitem.gameObject, false);
								}
						}
				}
				// With both arguments null there is nothing to lay out, and the send models were
				// already set to null above.
				if(items == null && elements == null) {
						return;
				}
				m_ScrollViewHelper.UpdateScrollContentSize();
				m_ScrollViewHelper.ScrollView.ResetScrollPos();
				m_ScrollViewHelper.RepositionItems();
				// Stored only after the rows are built; RequestReduce reads these after a
				// successful reduction.
				m_SendItemModels = items;
				m_SendElementModels = elements;
		}

		/// <summary>
		/// Fills the preview slots in the same order as UpdateItemScrollView after clearing them
		/// all. Each group fills only the slots left over, and cnt advances by the full size of the
		/// group even when it was cut short. With 6 slots, 4 awakeable items and 3 elements, the
		/// items fill slots 0 to 3 and the elements fill 4 and 5. cnt then reaches 7, so no
		/// remaining items are shown.
		/// </summary>
		private void SetReduceItemsDetail(List<ItemModel> items, List<ElementModel> elements = null)
		{
				foreach(var listitem in m_ReduceItemList)
				{
						listitem.DeactivateAllCaption();
						listitem.SetEmptyEquipment();
				}
				
				int cnt = 0;
				if(items != null)
				{		
						var rareItems = items.FindAll(item => item.canAwake(item.rarity));
						if(rareItems != null && rareItems.Count > 0)
						{
								for(int i = 0 ; i < Mathf.Min(rareItems.Count, m_ReduceItemList.Count - cnt) ; ++i) {
										
										int listindex = cnt + i;
										if(listindex >= m_ReduceItemList.Count) {
												return;
										}
										
										ItemModel data = rareItems[i];
										
										
										m_ReduceItemList[listindex].SetItemData(data);
										m_ReduceItemList[listindex].DeactivateAllCaption();
										m_ReduceItemList[listindex].SetItemCountBadge(true, data.count);
								}
								cnt += rareItems.Count;
						}
				}
		  if(elements != null) {
						var new_elements = new List<ElementModel>(elements);
						if(new_elements != null && new_elements.Count > 0) {
								for(int i = 0 ; i < Mathf.Min(new_elements.Count, m_ReduceItemList.Count - cnt) ; ++i) {
										int listindex = cnt + i;
										if(listindex >= m_ReduceItemList.Count) {
												return;
										}
										
										ElementModel data = new_elements[i];
										
										
										m_ReduceItemList[listindex].SetElementData(data);
										m_ReduceItemList[listindex].DeactivateAllCaption();
										m_ReduceItemList[listindex].SetItemCountBadge(true, data.count);
								}
								cnt += new_elements.Count;
						}
				}
				
				if(items != null)
				{
						var normalItems = items.FindAll(item => item.canAwake(item.rarity) == false);
						if(normalItems != null && normalItems.Count > 0)
						{
								for(int i = 0 ; i < Mathf.Min(normalItems.Count, m_ReduceItemList.Count - cnt) ; ++i) {
										
										int listindex = cnt + i;
										if(listindex >= m_ReduceItemList.Count) {
												return;
										}
										
										ItemModel data = normalItems[i];
										
										
										m_ReduceItemList[listindex].SetItemData(data);
										m_ReduceItemList[listindex].DeactivateAllCaption();
										m_ReduceItemList[listindex].SetItemCountBadge(true, data.count);
								}
								cnt += normalItems.Count;
						}
				}


		}

		/// <summary>
		/// Builds a comma-separated id list from the selection, e.g. ids 12 and 40 give "12,40". It
		/// asks for confirmation, choosing the rare wording when any piece has a rarity value of 30
		/// or more, and sends the ids with a login token. Input stays disabled until the dialog is
		/// answered or the request returns.
		/// </summary>
		private void RequestReduce()
		{
				string baseIds = string.Empty;
				bool hasRare = false;
				bool hasElement = false;
				
				m_SelectedEquipList.ForEach(equip => 
				                            {
						if(string.IsNullOrEmpty(baseIds) == false)
						{
								baseIds += ",";
						}
						baseIds += equip.id.ToString();
						if((int)equip.GetRarity() >= 30)
						{
								hasRare = true;
						}
						// Once one piece reports a user element, the remaining pieces are not
						// checked.
						if(hasElement == false)
						{
								hasElement = equip.HasUserElement();
						}
				});

				Dictionary<string, string> post_param = new Dictionary<string, string>();
				post_param.Add("token" , Singleton<LoginManager>.I.GenerateToken());
				post_param.Add("ids", baseIds);

				ControllerEnabled = false;
				var text = string.Empty;
				if(hasRare == true)
				{
						text = GameString.GetString(Message.Common_msg.MESSAGE_ITEM_DISINT_RARE);
				}
				else
				{
						text = GameString.GetString(Message.Common_msg.DISINT_MSG_START);
				}
				Dialog.Open("ScaleIn", text, EX2D_DialogType.YESNO, button_type => 
				                               {						if (button_type == EX2D_DialogButtonType.YES) 
							{
								SetEnableStartButton(false);
								HTTPRequest2.I.RequestAPI<EquipmentReduceModel>("/equipment/reduce",
								                                                post_param,
								                                                result => 
								                                                {
										ControllerEnabled = true;

										// On error, the error dialog is shown and the local data
										// is left unchanged; ERR_UNKNOWN sends the player back to
										// the title.
										ErrorCode code = result.GetErrorCode();
										if(code != ErrorCode.ERR_NONE)
										{
												Dialog.ErrorDialog(result, (ErrorCode errorCode) => {
														if(errorCode == ErrorCode.ERR_UNKNOWN) {
																ReturnTitle();
														}
												});
												
												return;
										}

										// The number of sound effects follows the total count of
										// all summed yields, e.g. 3 items of count 2 plus one
										// element of count 1 give 7.
										int count = 0;
										if(m_SendItemModels != null && m_SendItemModels.items != null)
										{
												count += m_SendItemModels.items.Sum((i) => {return i.count;});
										}
										if(m_SendElementModels != null && m_SendElementModels.elements != null)
										{
												count += m_SendElementModels.elements.Sum((i) => {return i.count;});
										}
										StartCoroutine(PlayDisintSECoroutine(count));
										
										// ローカルキャッシュに保存.
										m_SelectedEquipList.ForEach(listitem => 
										                            {
												// 装備を削除.
												m_EquipmentsModel.equipments.Remove(m_EquipmentsModel.equipments.Where(c => c.id == listitem.id).FirstOrDefault());
												
										});
										// Local state is updated to match the server: reduced
										// pieces are removed from the equipment model and the
										// summed yields are added to the item and element models,
										// merging by id, and each model is written back to the
										// cache.
										Singleton<LocalCacheManager>.I.Equipments.Update(m_EquipmentsModel);

										if(m_SendItemModels != null && m_SendItemModels.items != null)
										{
												foreach(var itemmodel in m_SendItemModels.items)
												{
														var find = m_ItemModels.items.Find(c => c.id == itemmodel.id);
														if(find != null)
														{
																m_ItemModels.items.Find(c => c.id == itemmodel.id).count += itemmodel.count;
														}							
														else
														{
																m_ItemModels.items.Add(itemmodel);
														}				
												}
												Singleton<LocalCacheManager>.I.Items.Update(m_ItemModels);
										}
										
										if(m_SendElementModels != null && m_SendElementModels.elements != null)
										{
												foreach(var model in m_SendElementModels.elements)
												{
														var find = m_ElementModels.elements.Find(c => c.id == model.id);
														if(find != null)
														{
																m_ElementModels.elements.Find(c => c.id == model.id).count += model.count;
														}							
														else
														{
																m_ElementModels.elements.Add(model);
														}				
												}
												Singleton<LocalCacheManager>.I.Elements.Update(m_ElementModels);
										}


										// The message is formatted before the selection is cleared
										// below, so it reports the number of pieces reduced.
										string msg = string.Format(GameString.GetString(Message.Common_msg.MESSAGE_REDUCE_COMPLETE),m_SelectedEquipList.Count);
										
										
										Dialog.Open("None",
										                msg,
										                EX2D_DialogType.OK,
										                delegate(EX2D_DialogButtonType btn) 
								        {
												// A second notice follows the completion dialog when
												// any reduced piece reported a user element.
												if(hasElement)
												{
														Dialog.Open("None",
														                GameString.GetString(Message.Common_msg.MESSAGE_REMOVE_ELEMENT),
														                EX2D_DialogType.OK);
												}												
												
								        });

										// Empties both lists, the selection and the slots so the
										// screen is ready for a new selection; the equipment list
										// is rebuilt on its next opening because updateList was
										// set.
										m_ScrollViewInstance.scrollView.Helper.Clear(true, false);
										m_ScrollViewHelper.Clear(true, false);
										m_SelectedEquipList.Clear();
										m_SendItemModels = null;
										m_EquipItemList.ForEach(item => item.SetEmptyEquipment());
             						

								});									

						}
						else
						{
								// Answering no only restores input; the selection and yields stay
								// as they were.
								ControllerEnabled = true;
						}

				});
		}
		
		/// <summary>
		/// Plays a burst of one-shot sound effects, each with a random volume and pitch, separated
		/// by random waits between seMinInterval and seMaxInterval.
		/// </summary>
		private IEnumerator PlayDisintSECoroutine(int count)
		{
				float elapsedTime = 0;
				
				// At most count + 1 sounds are played, so a count of 0 still plays one. The loop
				// stops once the summed waits reach seMaxDuration.
				for (int playedCount = 0; playedCount <= count; ++playedCount)
				{
						// The limit is checked before each sound, so the last wait can take the
						// total past seMaxDuration, but no sound plays after that.
						if (elapsedTime >= seMaxDuration)
						{
								break;
						}
						
						// SE再生.
						float volume	= UnityEngine.Random.Range(0.75f, 1.00f);
						float pitch		= UnityEngine.Random.Range(0.5f, 1.25f);
						Singleton<Sounds>.I.PlayUISE(
							Singleton<Sounds>.I.UISE.GouseiCollision, 
							volume, 
							pitch);
						
						// 待機.
						float wait = UnityEngine.Random.Range(seMinInterval, seMaxInterval);
						yield return new WaitForSeconds( wait );
						elapsedTime += wait;
				}
		}


}
