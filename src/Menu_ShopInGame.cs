/*
 * An in-battle version of the shop that scales itself open and shut with iTween. LoadAPIData
 * requires the cookie token; without it a fatal dialog ends the battle, and a failed fetch offers
 * a retry or a close. Items fill the slots by position, and unused slots are hidden. The
 * isConnecting flag and an open web view both block button presses and escape. After a native
 * purchase, OnPurcheseFinished reloads the MyExt cache and releases the guard only once that read
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Menu_ShopInGame : EX2D_GUIController
{
	[SerializeField] private PurchaseItemListModel m_Items;
	[SerializeField] private PrefabLocator _termsContractLocator;
	[SerializeField] private exSprite bg;
	/// <summary>
	/// Hidden while the terms web view is open and shown again by the web view's close callback.
	/// </summary>
	[SerializeField] private GameObject m_CloseButton;
	private bool isGameModeShop;
	private Dialog m_PasswordInputDialog;
	private static readonly string PURCHASE_URL = "jp.brarovik.enslingshot/purchase";

	public bool IsGameModeShop
	{
		get { return isGameModeShop; }
		set { isGameModeShop = value; }
	}

	public List<PrefabLocator> ListItemShopList;
	private string m_MainToken;
	/// <summary>
	/// Run after the close animation finishes.
	/// </summary>
	public Action onForward;

	#region ButtonCallback

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		if (iButton.name.StartsWith("Terms"))
		{
			m_TermsContract.PressedButton(iButton.name);
			m_CloseButton.SetActive(false);
			// Replaces whatever close callback the web view held before.
			GUIManager.GetMenu<Menu_WebView>().OnCloseCallback = () =>
			{
				m_CloseButton.SetActive(true);
			};
			return;
		}

		// While the web view is not closed, or a purchase is in progress, every other button is
		// ignored.
		if (GUIManager.GetMenu<Menu_WebView>().GetState() != State.Closed)
		{
			return;
		}

		if (isConnecting)
		{
			return;
		}

		switch (iButton.name)
		{
			case "BuyButton":
				RequestMyExt(userMyExtModel =>
				{
					PurchaseItem(iButton.transform.parent.GetComponent<ListItemShop>().Model, userMyExtModel.myExt);
				});
				break;
			case "CloseButton":
				OnEscape();
				break;
			default:
				break;
		}
	}

	#endregion ButtonCallback

	public override void OnOpened()
	{
		base.OnOpened();
		ShowTipsWebviewIfNeeded();
	}

	public override void Close(string animationName = "None")
	{
		// The background is hidden first; after the 0.2 s shrink the scale is reset to one so the
		// object is not left at zero size, and then OnClosed and onForward run.
		if (bg)
			bg.renderer.enabled = false;

		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBack, "time", 0.20f, "oncomplete", new Action(() =>
		{
			transform.localScale = Vector3.one;
			OnClosed();
			if (onForward != null)
				onForward();
		})));
	}

	public override void OnEscape()
	{
		// Escape is ignored during a purchase or while the web view is open.
		if (isConnecting)
		{
			return;
		}

		if (GUIManager.GetMenu<Menu_WebView>().GetState() != State.Closed)
		{
			return;
		}

		Close();
	}

	#region API

	protected override void LoadAPIData()
	{
		m_MainToken = Singleton<CookieManager>.I.GetPtCookieValue();

		if (string.IsNullOrEmpty(m_MainToken))
		{
			// With no token, the dialog's forward action marks the battle as not cleared and moves
			// it to its end state.
			ShowInGameDialog(() =>
				{
					Singleton<SceneManager>.I.m_IsCleared = false;
					Singleton<BattleManager>.I.ChangeState(BATTLE_STATE.BATTLE_END);
				}, null, null,
				GameString.GetString(Message.Common_msg.FATAL_ERROR) + "\n(MainTokenが無い)");
			return;
		}

		FetchPurchaseItemData(items =>
			{
				if (items.IsError())
				{
					// On a fetch error, forward runs LoadAPIData again and back closes the shop;
					// the items are not stored.
					ShowInGameDialog(() =>
					{
						LoadAPIData();
					}, () =>
					{
						Close();
					}, null, GameString.GetString(Message.Common_msg.NETWORK_ERROR_YESNO) + "\n(FetchPurchaseItemDataでエラー)");
					return;
				}

				// The slots are filled at once, while base.OnOpened and the orientation
				// repositioning wait for the 0.2 s scale-in to end.
				iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "time", 0.20f, "oncomplete", new Action(() =>
				{
					base.OnOpened();
					OnOrientationChanged(Singleton<OrientationManager>.I.CurrentMode);
				})));
				m_Items = items;
				CreatePurchaseItemScrollView();
			}
		);
	}

	protected override void OnLoadedData()
	{
		// Uses the token captured in LoadAPIData to set up the native layer before purchases are
		// restored.
		NetworkNative.setHost ();
		NetworkNative.setSidToken (m_MainToken);

		Native.RestorePurchasedItem(false);
		Debug.Log("Native.RestorePurchasedItem");
		CreatePurchaseItemScrollView();
	}

	#endregion API

	public override void OnOrientationChanged(OrientationManager.Orientation orientation)
	{
		ListItemShopList.ForEach(item =>
			{
				// Only non-null, active slots are repositioned, which skips the slots hidden for
				// lack of items.
				if (item != null && item.gameObject.activeSelf)
				{
					ScalePositionOrientationHandler handler = item.GetComponent<ScalePositionOrientationHandler>();
					if (handler != null)
						handler.Reposition();
				}
			}
		);
	}

	private void OnPurcheseFinished()
	{
		// MyExt is cleared and read again; a good read is stored and releases the guard, while an
		// error shows a dialog and then reruns this method, so the guard stays set until a read
		// succeeds.
		Singleton<LocalCacheManager>.I.MyExt.Clear();
		Singleton<LocalCacheManager>.I.MyExt.get(model =>
		{
			ErrorCode error = model.GetErrorCode();
			switch (error)
			{
				case ErrorCode.NON_ERROR:
					Singleton<LocalCacheManager>.I.MyExt.Update(model);
					isConnecting = false;
					Singleton<GUIManager>.I.DispConnecting(false, false);
					break;
				default:
					Singleton<GUIManager>.I.DispConnecting(false, false);
					Dialog.ErrorDialog(model, errorCode =>
					{
						Singleton<GUIManager>.I.DispConnecting(true, true);
						OnPurcheseFinished();
					});
					break;
			}
		});
		// Unregisters the finish callback right after starting the read, without waiting for its
		// result.
		Singleton<ShopReceiver>.I.SetPaymentsFinishCallback(null);
	}

	private bool isConnecting;

	private void PurchaseItem(PurchaseItemModel model, MyExtModel myExtModel)
	{
		/// オービットやAndroidで連打したならðブロックコードが発生しかねない…連打してたらリクエストをブロックする
		if (isConnecting)
		{
			return;
		}

		isConnecting = true;

		// 年齢制限において13才未満の場合
		if (myExtModel.isAgeAuthenticated)
		{
			if (!myExtModel.is13thOver)
			{
				Dialog.OKDialog(GameString.GetString(Message.Common_msg.AGELIMIT_SHOP_BODY), null);

				isConnecting = false;

				return;
			}

			// ゲーム内設定のセーフティロックの設定を取得、セーフティロックが設定されている場合はパスワードの入力ダイアログを表示、無い場合はそのまま購入リクエスト
			Singleton<LocalCacheManager>.I.UserSettings.get(new LocalCacheOneCallback<UserSettingModel>
				(delegate(UserSettingModel setting)
				{
					// The guard is released as soon as the setting arrives; RequestPurchase sets
					// it again when it sends.
					isConnecting = false;

					if (setting.GetErrorCode () == ErrorCode.NON_ERROR) {
						if (setting.setting.safety == "on") {
							m_PasswordInputDialog = Dialog.Open ("FadeIn", GameString.GetString (Message.Common_msg.SAFETY_TITLE), EX2D_DialogType.INPUT_YESNO,
			                                     (type) => {
								if (type == EX2D_DialogButtonType.YES)
									RequestPurchase (model.productId, m_PasswordInputDialog.InputText);
							});
						} else {
							RequestPurchase (model.productId,"");
						}
					} else {
						// A settings read error only shows the dialog and hides the connecting
						// indicator; no purchase is sent.
						Dialog.ErrorDialog (setting, errorCode => {
							Singleton<GUIManager>.I.DispConnecting(false, false);
						});
						return;
					}
				}));
			return;
		}

		Dialog.AgeInputDialog(GameString.GetString(Message.Common_msg.REG_AGE_TITLE)
			, (buttonType) =>
		{
			Debug.Log("EX2D_DialogButtonType");
			isConnecting = false;
			if (myExtModel.isAgeAuthenticated)
			{
				PurchaseItem(model, myExtModel);
			}
		}
			, (buttonType) =>
		{
			isConnecting = false;
		});

		return;
	}

	private void RequestPurchase(string productId, string safetyLockPassword = "")
	{
		// Held while the server check runs, released when it answers, and set again by
		// NativeRequestPurchase.
		isConnecting = true;

		Singleton<GUIManager>.I.DispConnecting(true, true);
		Singleton<HTTPRequest2>.I.RequestAPI<CanPurchaseModel>("/gold/canpurchase", HTTP.MakePostParams2(
			"productionId", productId,
			"safetyLockPassword", safetyLockPassword),
			(CanPurchaseModel canPurchase) =>
			{
				// コネクティングを解除
				Singleton<GUIManager>.I.DispConnecting(false, false);
				isConnecting = false;
				// "X.gold100" with bundle identifier "X" becomes "gold100".
				var productName = productId.Replace(Property.BundleIdentifier + ".", string.Empty);

				switch (canPurchase.GetErrorCode())
				{
					// StapLessCheckを受けている場合に購入しようとした際
					case ErrorCode.ERR_GOLD_OVER_LIMITTER_OVERUSE:
						Dialog.Open("FadeIn", canPurchase.GetErrorMessage(), EX2D_DialogType.YESNO, type =>
						{
							if (type == EX2D_DialogButtonType.YES)
							{
								NativeRequestPurchase(productName, productId);
							}
						});
						break;
					// 正常に購入できる
					case ErrorCode.NON_ERROR:
						NativeRequestPurchase(productName, productId);
						break;
					default:
						Dialog.ErrorDialog(canPurchase, null);
						break;
				}
			});
	}

	private void NativeRequestPurchase(string productName, string productId)
	{
		// The guard and the connecting indicator stay on until OnPurcheseFinished reads MyExt
		// successfully.
		isConnecting = true;
		Singleton<GUIManager>.I.DispConnecting(true, true);
		Singleton<ShopReceiver>.I.SetPaymentsFinishCallback(OnPurcheseFinished);
		Native.RequestPurchase(productName, productId,PURCHASE_URL);
	}

	private void CreatePurchaseItemScrollView()
	{
		Debug.LogWarning(Singleton<ShopReceiver>.I == null);
		Singleton<ShopReceiver>.I.CheckNativeProductList(m_Items.goldItems);

		// Item i goes into slot i, and extra items beyond the slot count are dropped.
		int i = 0;
		foreach (var item in m_Items.goldItems)
		{
			// View項目これ以上ないよ
			if (ListItemShopList.Count <= i)
				break;
			var model = item;
			Debug.Log(model.productId);
			PrefabLocator locator = ListItemShopList[i];
			var shop = locator.GetInstance<ListItemShop>();
			shop.SetData(model, i);
			shop.SetButtonCallback(gameObject);

			locator.gameObject.SetActive(true);

			i++;
		}

		// Slots past the last item are hidden, so 2 items and 4 slots hide slots 2 and 3.
		ListItemShopList.Skip(i).ToList().ForEach(item => { item.gameObject.SetActive(false); });
	}

	private void FetchPurchaseItemData(Action<PurchaseItemListModel> callback)
	{
		Singleton<HTTPRequest2>.I.RequestAPI<PurchaseItemListModel>("/gold/purchaseitemlist", items =>
			{
				// The cache and tips are stored before the callback, which checks IsError itself.
				Singleton<LocalCacheManager>.I.MyExt.Update(new UserMyExtModel(items.myExt));
				m_TipsURL = items.tipsURL;
				m_TipsTitle = items.tipsTitle;
				callback(items);
			}
		);
	}

	private void ShowInGameDialog(Action onForward = null, Action onBack = null, string title = null, string description = null)
	{
		// Opens the action dialog with the forward and back actions and the description text.
		Menu_ActionDialog menu_actionDialog = GUIManager.GetMenu<Menu_ActionDialog>();
		menu_actionDialog.OnOpenWithAction(onForward, onBack, null, description);
	}

	private TermsContract m_TermsContract
	{
		// Resolved through the locator on every access.
		get { return _termsContractLocator.GetInstance<TermsContract>(); }
	}
}
