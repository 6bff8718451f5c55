/*
 * Shows the player's equipment and the synthesis recipe list as two tabbed scroll views that share
 * one touch handler. LoadAPIData chains three requests: the character list, then the equipment
 * list, then the recipe list, each sent only from inside the previous response's success callback.
 * OnLoadedData then configures both views and shows the equipment tab. m_ViewListNum records which
 * tab is visible and decides which view scrolling, resizing and toggling act on. Marking a
 * favourite in the detail menu sets m_IsChangedStatus, and the back action then clears the local
 * equipment cache before moving to Menu_Equipment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 168  // variable declared but not used.
#pragma warning disable 219  // variable assigned but not used.
#pragma warning disable 414  // private field assigned but not used.

public class Menu_EquipmentList : EX2D_GUIController
{
	[SerializeField]
	private PrefabLocator _equipmentScrollViewLocator;	//! 装備スクロールビューロケーター

	[SerializeField]
	private PrefabLocator _boxExtendLocator;			//! アイテム拡張枠ロケーター

	[SerializeField]
	private PrefabLocator _recipeScrollViewLocator;		//! 合成所スクロールビュー

	[SerializeField]
	private PrefabLocator _listviewHeaderLocator;		//! リストビューヘッダー

	//! データ: キャラモデル
	private CharaModels m_CharaModels;

	//! データ: 装備モデル
	private EquipmentsModel m_EquipmentsModel;

	//! データ: レシピモデル
	private RecipeModels m_RecipeModels;

	//! ステータスが変更されたか
	private bool m_IsChangedStatus = false;

	//! リストビュー番号
	private EQUIPLIST_VIEW m_ViewListNum;

	//! リストビュー番号
	private enum EQUIPLIST_VIEW
	{
		/// <summary>
		/// NONE is never a tab id; passed to SwitchScrollView it toggles between the two views
		/// instead of choosing one.
		/// </summary>
		NONE = -1,

		EQUIP = 0,					//! 装備
		RECIPE = 1,					//! 合成所
	}


	/// <summary>
	/// m_ConnectCount rises once per call, while m_LoadSuccessCount rises only after all three
	/// responses succeed. An error at any stage goes to LoadingErrorOccured, and the later requests
	/// are never sent.
	/// </summary>
	protected override void LoadAPIData()
	{
		++m_ConnectCount;

		//--------------------------------------------------
		// キャラクターリストを取得 
		//--------------------------------------------------
		HTTPRequest2.I.RequestAPI<CharaModels>("/chara/list", delegate(CharaModels chara_model)
		{
			if (chara_model.IsError())
			{
				LoadingErrorOccured(chara_model);
				return;
			}

			m_CharaModels = chara_model;

			//--------------------------------------------------
			// 装備リストを取得
			//--------------------------------------------------
			HTTPRequest2.I.RequestAPI<EquipmentsModel>("/equipment/list", delegate (EquipmentsModel equipments)
			{
				if (equipments.IsError())
				{
					LoadingErrorOccured(equipments);
					return;
				}

				m_EquipmentsModel = equipments;

				//--------------------------------------------------
				// 合成リストを取得
				//--------------------------------------------------
				HTTPRequest2.I.RequestAPI<RecipeModels>("/recipe/list", delegate(RecipeModels items)
				{
					if (items.IsError())
					{
						LoadingErrorOccured(items);
						return;
					}

					//--------------------------------------------------
					// 合成リストモデルをキャッシュに保存
					//--------------------------------------------------
					m_RecipeModels = items;
					LocalCacheManager.I.Recipes.Update(m_RecipeModels);

					//--------------------------------------------------
					// ベースのリソースはあらかじめここで取得しておく
					//--------------------------------------------------
					m_RecipeModels.recipes.ForEach
					(
						(r) =>
						{
							// Textures for every recipe piece are requested before the views are
							// built; ReqTexture skips names already in the image cache.
							ReqTexture(r.pieceTexture);
							ReqTexture(r.pieceSideTexture);
						}
					);

					//--------------------------------------------------
					// ローディング成功数をインクリメント
					//--------------------------------------------------
					++m_LoadSuccessCount;
				});
				}
			);
		});
	}


	/// <summary>
	/// A failed load is handled like pressing back, so the screen transitions to Menu_Equipment.
	/// </summary>
	protected override bool OnLoadDataFailed()
	{
		OnBackButtonPressed();
		return true;
	}


	protected override void OnLoadedData()
	{
		//--------------------------------------------------
		// フッターを再構築
		//--------------------------------------------------
		GUIManager.SetFooterKey("List");
		GUIManager.OpenFooter(this, OnEscape, GoHome);
		GUIManager.GetMenu<Menu_Face>().ClosePanel("None");
		GUIManager.GetMenu<Menu_Title>().SetPositionUpper();

		//--------------------------------------------------
		// スクロールビューを初期化
		//--------------------------------------------------
		equipmentScrollView.gameObject.SetActive(true);
		// Both views are activated so each can be configured; SwitchScrollView below deactivates
		// the one that is not shown.
		recipeScrollView.gameObject.SetActive(true);

		// ----------------------------------------
		// スクロールビュー（装備）
		// ----------------------------------------
		// ソートリセット
		equipmentScrollView.ResetSorter();

		// ソート
		equipmentScrollView.EnableSorter(true, true);
		equipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.ATK);
		equipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.DEF);
		equipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.HP);
		equipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.LEVEL);
		equipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.RARITY);
		equipmentScrollView.AddAvailableSortType(EQUIPMENT_SORT_TYPE.GENDER);

		// フィルタリング
		equipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.ALL);
		equipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.WEAPON);
		equipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.BODY);
		equipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.HEAD);
		equipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.FAVORITE);
		equipmentScrollView.AddAvailableFilterType(EQUIPMENT_FILTER_TYPE.EQUIPED);

		// 描画クリア
		equipmentScrollView.scrollView.Helper.Clear();

		// 装備リストを設定
		equipmentScrollView.LoadEquip(m_EquipmentsModel.equipments, m_CharaModels, this, null
			, new OnButtonPressedDelegate(OnEquipmentSelected), EQUIPMENT_FILTER_TYPE.ALL, GENDER_FILTER_TYPE.ALL, delegate(){});

		// ----------------------------------------
		// スクロールビュー（合成）
		// ----------------------------------------
		//! 合成アイテム：デフォルトパラメータ
		recipeScrollView.Helper.SetParam(Menu_Recipe.RecipeItem_DefaultParam);
		recipeScrollView.SetOffset(Vector3.zero);

		// ソートリセット
		recipeScrollView.ResetSorter();

		// ソート
		recipeScrollView.EnableSorter(true, false);
		recipeScrollView.AddAvailableSortType(RECIPE_SORT_TYPE.CATEGORY);

		// フィルタリング
		recipeScrollView.AddAvailableFilterType(RECIPE_FILTER_TYPE.ALL);
		recipeScrollView.AddAvailableFilterType(RECIPE_FILTER_TYPE.COMPLETED);
		recipeScrollView.AddAvailableFilterType(RECIPE_FILTER_TYPE.UNCOMPETE);

		// 合成リストを設定
		recipeScrollView.LoadRecipe(m_RecipeModels);

		// ----------------------------------------
		// リストビュータブ
		// ----------------------------------------
		for (int i = 0; i < listviewTab.DesableList.Count; i++)
		{
			// Each tab button gets its index as id, and the handler casts that id back to
			// EQUIPLIST_VIEW, so tab 0 shows equipment and tab 1 shows recipes. The tab order must
			// match the enum values.
			var scroll_num = i;

			listviewTab.DesableList[scroll_num].id = scroll_num;
			listviewTab.DesableList[scroll_num].SetOnPressedDelegate(
				delegate(EX2D_Button btn)
				{
					SwitchScrollView((EQUIPLIST_VIEW)btn.id);
				}
			);
		}

		m_ViewListNum = EQUIPLIST_VIEW.RECIPE;
		// Opens on the equipment tab; SwitchScrollView also resizes that view and enables tab 0.
		SwitchScrollView(EQUIPLIST_VIEW.EQUIP);

		// ----------------------------------------
		// データ消去
		// ----------------------------------------
		m_IsChangedStatus = false;
	}


	//! スクロールビューの装備を更新する
	public void UpdateScrollView(EquipmentsModel equipmentsModel)
	{
		// Only the equipment list is refreshed from the new model; the recipe list and the
		// character data stay as loaded.
		equipmentScrollView.UpdateEquip(equipmentsModel.equipments);
	}


	/// <summary>
	/// Sets up a round trip to the shop. The shop's escape event transitions back here and rebuilds
	/// this menu's footer. The forward transition runs the optional callback after this menu fades
	/// out, then installs the shop's footer. Both directions clear the GUI stack first.
	/// </summary>
	public override void ShowShop(System.Action complete_fade_out = null)
	{
		var menu_shop = GUIManager.GetMenu<Menu_Shop>();

		menu_shop.EscapeEvent = delegate()
		{
			GUIBgManager.I.Transition(menu_shop, this, delegate()
			{
				GUIManager.I.ClearStack();
				GUIManager.GetMenu<Menu_Face>().ClosePanel("None");
				GUIManager.CloseFooter();
				GUIManager.OpenFooter(this, OnEscape, GoHome);
			}, delegate(){});
		};
		menu_shop.EnableBackground(false);

		GUIBgManager.I.Transition(this, menu_shop, delegate()
		{
			if(complete_fade_out != null) complete_fade_out();

			GUIManager.I.ClearStack();
			GUIManager.GetMenu<Menu_Face>().OpenPanel("None");
			GUIManager.CloseFooter();
			GUIManager.OpenFooter(menu_shop, LayerMaskDef.GUIOverClip, delegate(){ menu_shop.OnEscape(); });
		}, delegate(){});
	}


	/// <summary>
	/// The current view is reset to EQUIP without calling SwitchScrollView, so only the equipment
	/// view's clipper is refreshed and only that view is resized.
	/// </summary>
	public override void OnOpened()
	{
		base.OnOpened();

		m_ViewListNum = EQUIPLIST_VIEW.EQUIP;
		equipmentScrollView.UpdateClipper();

		ResizeViews();

		GUIManager.SetFooterKey("EquipmentList");
	}

	protected override void OnPreClose()
	{
		// Moves the title back down, undoing SetPositionUpper from OnLoadedData.
		GUIManager.GetMenu<Menu_Title>().SetPositionLower();

		base.OnPreClose();
	}


	public override void OnButtonPressed(EX2D_Button iButton)
	{
		var name = iButton.name;

		switch (name)
		{

		}
	}

	protected override bool OnTouchBegan(Vector3 inputPosition)
	{
		return true;
	}


	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		// Small moves are ignored. A delta of (1,1) has squared length 2 and is dropped, while
		// (1,2) reaches 5 and scrolls. Returning false also skips the base handler.
		if (deltaPosition.sqrMagnitude < 5f)
		{
			return false;
		}

		Scroll(inputPosition, deltaPosition);

		return base.OnTouchMoved(inputPosition, deltaPosition);
	}


	protected override bool OnTouchEnded(Vector3 inputPosition)
	{
		return true;
	}


	public override void OnEscape()
	{
		OnBackButtonPressed();
	}


	//--------------------------------------------------
	//! 戻るボタンを押した処理
	//--------------------------------------------------
	private void OnBackButtonPressed()
	{
		//--------------------------------------------------
		// ステータスが変わっていたらキャッシュを削除
		//--------------------------------------------------
		if(m_IsChangedStatus == true)
		{
			// The flag is set only by the favourite callback in OnEquipmentSelected and is reset
			// in OnLoadedData.
			LocalCacheManager.I.Equipments.Clear();
		}

		//--------------------------------------------------
		// ボタンを押した時
		//--------------------------------------------------
		GUIBgManager.I.Transition(this,
			GUIManager.GetMenu<Menu_Equipment>(), delegate()
			{
			}, delegate()
			{
			});
	}

	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		// Only the visible view is resized; the hidden one is resized when SwitchScrollView shows
		// it.
		ResizeViews();

		base.OnOrientationChanged(orientation);
	}


	private void OnEquipmentSelected(EX2D_Button btn)
	{
		// Taps that arrive while the equipment list is still scrolling are ignored, so a drag does
		// not open the detail menu.
		if(equipmentScrollView.IsScroll() == true)
		{
			return;
		}

		var item = btn.GetComponent<ListItemEquipment>().equipment;

		//--------------------------------------------------
		// 詳細メニューを開く
		//--------------------------------------------------
		var m = GUIManager.GetMenu<Menu_EquipmentDetail>();
		m.SetEquipmentInfo(this, item, true, true, true);
		m.OpenPanel();
		// The callback is assigned after the panel opens and captures the tapped button. It
		// updates that row's favourite mark directly instead of reloading the list, and it marks
		// the status as changed for the back action.
		m.OnSetFavorite = (bool active) =>
		{
			var listItem = btn.GetComponent<ListItemEquipment>();
			if(listItem != null)
			{
				listItem.SetFavorite(active);
			}

			m_IsChangedStatus = true;
		};
	}

	//! スクロール
	private void Scroll(Vector3 inputPosition, Vector3 deltaPosition)
	{
		// Drags go only to the list that m_ViewListNum marks as visible; with NONE neither list
		// scrolls.
		if(m_ViewListNum == EQUIPLIST_VIEW.EQUIP)
		{
			equipmentScrollView.scrollView.Scroll(inputPosition, deltaPosition);
		}
		else if(m_ViewListNum == EQUIPLIST_VIEW.RECIPE)
		{
			recipeScrollView.scrollView.Scroll(inputPosition, deltaPosition);
		}
	}

	//! リストビューを切り替える
	private void SwitchScrollView(EQUIPLIST_VIEW target = EQUIPLIST_VIEW.NONE)
	{
		//--------------------------------------------------
		// switch view handle
		//--------------------------------------------------
		if(target == EQUIPLIST_VIEW.NONE)
		{
			// With no target the view toggles, so EQUIP becomes RECIPE and RECIPE becomes EQUIP.
			if(m_ViewListNum == EQUIPLIST_VIEW.EQUIP)
			{
				m_ViewListNum = EQUIPLIST_VIEW.RECIPE;
			}
			else if(m_ViewListNum == EQUIPLIST_VIEW.RECIPE)
			{
				m_ViewListNum = EQUIPLIST_VIEW.EQUIP;
			}
		}
		else
		{
			m_ViewListNum = target;
		}

		//--------------------------------------------------
		// 装備
		//--------------------------------------------------
		if (m_ViewListNum == EQUIPLIST_VIEW.EQUIP)
		{
			// A view is shown through its Open call but hidden only by deactivating its
			// GameObject. The box-extension panel is shown only with the equipment list.
			equipmentScrollView.Open(this, true, true);

			boxExtend.gameObject.SetActive(true);
			boxExtend.ShowText(this);
		}
		else
		{
			equipmentScrollView.gameObject.SetActive(false);

			boxExtend.gameObject.SetActive(false);
		}

		//--------------------------------------------------
		// 合成
		//--------------------------------------------------
		if (m_ViewListNum == EQUIPLIST_VIEW.RECIPE)
		{
			recipeScrollView.Open(this, true, true, false);
		}
		else
		{
			recipeScrollView.gameObject.SetActive(false);
		}

		//! リサイズ
		ResizeViews();

		//! ボタンをオンにする
		listviewTab.SwitchEnable((int)target);
	}

	//! ビューをリサイズする
	private void ResizeViews()
	{
		if (m_ViewListNum == EQUIPLIST_VIEW.EQUIP)
		{
			equipmentScrollView.ResizeViews();
		}
		else if (m_ViewListNum == EQUIPLIST_VIEW.RECIPE)
		{
			recipeScrollView.ResizeViews();
		}
	}

	//! 必要なテクスチャリソースを取得する
	private void ReqTexture(string textureName)
	{
		// Images already in the request cache are not fetched again. Otherwise the load passes no
		// success handler, and a failed download is only logged.
		if (HTTPRequest2.I.isImageCache(textureName) == true)
		{
			return;
		}

		HTTPRequest2.I.LoadImage(textureName, null, delegate(WWW www)
		{
			Debug.Log("LoadImage() encountered error : " + www.error);
 		});
	}


	#region Go Home Handling
	//--------------------------------------------------
	//! ホームに戻る
	//--------------------------------------------------
	private void GoHome()
	{
		// ShowHome receives an empty completion callback.
		ShowHome(delegate(){});
	}
	#endregion

	/// <summary>
	/// Each of these properties resolves its component through its PrefabLocator on every access.
	/// </summary>
	private Equip_ScrollView	equipmentScrollView			{ get { return _equipmentScrollViewLocator.GetInstance<Equip_ScrollView>(); } }
	private BoxExtend			boxExtend					{ get { return _boxExtendLocator.GetInstance<BoxExtend>(); } }
	private Recipe_ScrollView	recipeScrollView			{ get { return _recipeScrollViewLocator.GetInstance<Recipe_ScrollView>(); } }
	private ListView_Tab		listviewTab					{ get { return _listviewHeaderLocator.GetInstance<ListView_Tab>(); } }
}
