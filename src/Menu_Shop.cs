/*
 * Loads the gold purchase items from the server, shows them in a fixed set of shop slots, and runs
 * a purchase through an age check, an optional safety-lock password, a server pre-check and then
 * the native store request. LoadAPIData counts its fetch in the base load counters. When the data
 * has loaded, OnLoadedData hands the cookie token to the native layer, restores earlier purchases
 * and binds items to slots. The isConnecting flag is shared by PurchaseItem, RequestPurchase and
 * OnPercheseFinished so only one purchase runs at a time. EscapeEvent decides where leaving the
 * shop goes; it defaults to home and is cleared on close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Menu_Shop : EX2D_GUIController
{
	/// <summary>
	/// Item list from the last successful fetch; OnLoadedData reads its goldItems, so the fetch
	/// must have succeeded first.
	/// </summary>
	[SerializeField] private PurchaseItemListModel m_Items;
	[SerializeField] private PrefabLocator _termsContractLocator;
	[SerializeField] private GameObject background;
	private bool isGameModeShop;
	/// <summary>
	/// When false, LoadAPIData resets the connect, success and failure counters before counting its
	/// own request; when true, the counts carry on from an earlier load.
	/// </summary>
	protected bool IsInGameAccess;
	/// <summary>
	/// Run by OnEscape without a null check; OnClosed sets it to null, so a caller must set it
	/// again each time, or LoadAPIData supplies the home default.
	/// </summary>
	private Action escape_event;
	private Dialog m_PasswordInputDialog;
	private static readonly string PURCHASE_URL = "jp.brarovik.enslingshot/purchase";

	public bool IsGameModeShop
	{
		get { return isGameModeShop; }
		set { isGameModeShop = value; }
	}

	public Action EscapeEvent
	{
		get { return escape_event; }
		set { escape_event = value; }
	}

	public List<PrefabLocator> ListItemShopList;

	#region API

	protected override void LoadAPIData()
	{
		if (!IsInGameAccess)
		{
			m_ConnectCount = 0;
			m_LoadSuccessCount = 0;
			m_LoadFailedCount = 0;
		}

		// Only a missing escape action gets the go-home default, so an action a caller set before
		// loading is kept.
		if (EscapeEvent == null)
			EscapeEvent = () =>
			{
				ShowHome();
			};

		// One connection is counted here and one success only in the success callback; the error
		// callback hands the failed model to LoadingErrorOccured instead.
		m_ConnectCount++;
		FetchPurchaseItemData(items =>
			{
				m_LoadSuccessCount++;
				m_Items = items;
			},
			items => { LoadingErrorOccured(items); });
	}

	protected override bool OnLoadDataFailed()
	{
		// A failed load leaves the shop the same way the escape key does.
		OnEscape();
		return true;
	}

	protected override void OnLoadedData()
	{
		GUIManager.SetFooterKey("Shop");
		//顔の開閉
		var menu_face = GUIManager.GetMenu<Menu_Face>();
		if (menu_face != null)
		{
			// とりあえず強制的に閉じる
			menu_face.OpenPanel("None", true);
		}

		string token = Singleton<CookieManager>.I.GetPtCookieValue();
		// Without a cookie token, a network error dialog appears and the slots are not filled.
		if (string.IsNullOrEmpty(token))
		{
			Dialog.OpenNetworkError();
			return;
		}

		// The native layer gets its host and session token before purchases are restored and the
		// product list is checked.
		NetworkNative.setHost ();
		NetworkNative.setSidToken (token);

		Native.RestorePurchasedItem(false);

		Singleton<ShopReceiver>.I.CheckNativeProductList(m_Items.goldItems);

		// Items bind to slots by position, so item i goes into ListItemShopList[i]; with 5 items
		// and 3 slots only the first 3 appear, and spare slots keep whatever active state they
		// had.
		int i = 0;
		foreach (var item in m_Items.goldItems)
		{
			// View項目これ以上ないよ
			if (ListItemShopList.Count <= i)
				break;
			var model = item;
			PrefabLocator locator = ListItemShopList[i];
			var shop = locator.GetInstance<ListItemShop>();
			shop.SetData(model , i);
			shop.SetButtonCallback(gameObject);

			locator.gameObject.SetActive(true);

			i++;
		}
	}

	#endregion API

	public override void OnOpened()
	{
		base.OnOpened();
		ShowTipsWebviewIfNeeded();
	}

	public void EnableBackground(bool enable = true)
	{
		background.SetActive(enable);
	}

	#region ButtonCallback

	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// Any button whose name starts with "Terms" goes to the terms contract view and skips the
		// switch.
		if (iButton.name.StartsWith("Terms"))
		{
			m_TermsContract.PressedButton(iButton.name);
			return;
		}

		switch (iButton.name)
		{
			case "BuyButton":
				RequestMyExt(userMyExtModel =>
				{
					// The user's ext model is requested first; the item comes from the
					// ListItemShop on the pressed button's parent.
					PurchaseItem(iButton.transform.parent.GetComponent<ListItemShop>().Model, userMyExtModel.myExt);
				});
				break;
		}
	}

	public override void OnEscape()
	{
		Menu_Title MenuTitle = GUIManager.GetMenu<Menu_Title>();
		if (MenuTitle != null)
		{
			// The title menu is closed, if present, before the escape action runs.
			MenuTitle.Close();
		}
		EscapeEvent();
	}

	public override void OnClosed()
	{
		EscapeEvent = null;
		base.OnClosed();
	}

	#endregion ButtonCallback

	/// <summary>
	/// Stops repeated taps: set when a purchase starts and cleared on an under-13 refusal, a
	/// password dialog answer, a server error, a NO to the limiter dialog, or OnPercheseFinished.
	/// </summary>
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
			// An age-authenticated user under 13 only gets a notice, and the guard is released.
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
					// Safety lock "on" asks for a password and sends the typed text only on YES;
					// otherwise the purchase request goes straight out with an empty password.
					if (setting.setting.safety == "on")
					{
						m_PasswordInputDialog = Dialog.Open("FadeIn", GameString.GetString(Message.Common_msg.SAFETY_TITLE), EX2D_DialogType.INPUT_YESNO,
							(type) =>
							{
							if (type == EX2D_DialogButtonType.YES)
								RequestPurchase(model.productId, m_PasswordInputDialog.InputText);

							// Cleared after either answer, so the guard is released whether or not
							// the request was sent.
							isConnecting = false;
							});
					}
					else
					{
						RequestPurchase(model.productId);
					}
				}));
			return;
		}

		// A user who is not yet age-authenticated gets the age dialog; its first callback clears
		// the guard before retrying, so the retry is not blocked, and it retries only if the same
		// myExtModel now reports authentication.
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
		Singleton<GUIManager>.I.DispConnecting(true, true);
		Singleton<HTTPRequest2>.I.RequestAPI<CanPurchaseModel>("/gold/canpurchase", HTTP.MakePostParams2(
			"productionId", productId,
			"safetyLockPassword", safetyLockPassword),
			(CanPurchaseModel canPurchase) =>
			{

				// コネクティングを解除
				Singleton<GUIManager>.I.DispConnecting(false, false);
				// Strips the bundle identifier and its dot, so "X.gold100" with identifier "X"
				// becomes "gold100".
				var productName = productId.Replace(Property.BundleIdentifier + ".", string.Empty);

				// The limiter code asks the user to confirm before buying, NON_ERROR buys at once,
				// and any other code shows the error and releases the guard.
				switch (canPurchase.GetErrorCode())
				{
					// StapLessCheckを受けている場合に購入しようとした際
					case ErrorCode.ERR_GOLD_OVER_LIMITTER_OVERUSE:
						Dialog.Open("FadeIn", canPurchase.GetErrorMessage(), EX2D_DialogType.YESNO, type =>
						{
							if (type == EX2D_DialogButtonType.YES)
							{
								// The finish callback is registered before the native request so
								// the guard can be cleared when the store reports back.
								Singleton<ShopReceiver>.I.SetPaymentsFinishCallback(OnPercheseFinished);
								Native.RequestPurchase(productName, productId,PURCHASE_URL);
							}
							else
							{
								isConnecting = false;
							}
						});
						break;
					// 正常に購入できる
					case ErrorCode.NON_ERROR:
						Singleton<ShopReceiver>.I.SetPaymentsFinishCallback(OnPercheseFinished);
						Native.RequestPurchase(productName, productId,PURCHASE_URL);
						break;
					default:
						Dialog.ErrorDialog(canPurchase, null);
						isConnecting = false;
						break;
				}
			});
	}

	private void FetchPurchaseItemData(Action<PurchaseItemListModel> callback, Action<PurchaseItemListModel> errorCallback)
	{

		Singleton<HTTPRequest2>.I.RequestAPI<PurchaseItemListModel>("/gold/purchaseitemlist", items =>
			{
				// エラーコードのハンドル

				var error = items.GetErrorCode();
				// An error model goes to errorCallback and leaves the MyExt cache and tips
				// untouched.
				if (error != ErrorCode.NON_ERROR)
				{
					errorCallback(items);
					return;
				}

				// A successful list also carries the user's ext data and tips, which are stored
				// before the caller sees the items.
				Singleton<LocalCacheManager>.I.MyExt.Update(new UserMyExtModel(items.myExt));
				m_TipsURL = items.tipsURL;
				m_TipsTitle = items.tipsTitle;
				callback(items);
			});
	}

	private void OnPercheseFinished()
	{
		// Releases the guard and unregisters itself, so a later purchase must register again.
		isConnecting = false;
		Singleton<ShopReceiver>.I.SetPaymentsFinishCallback(null);
	}

	private TermsContract m_TermsContract
	{
		// Resolved through the locator on every access.
		get { return _termsContractLocator.GetInstance<TermsContract>(); }
	}
}
