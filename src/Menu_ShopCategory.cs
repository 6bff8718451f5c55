/*
 * A shop landing menu with buttons for the gem shop, stamina recovery, box extend and character
 * change. Awake wires the button delegates, and LoadAPIData fetches the user model that the
 * stamina check reads later. GoShop opens Menu_Shop over this menu: it hides the shop background,
 * moves the footer to the shop, and points the shop's escape back here. Stamina recovery either
 * reports that stamina is full, spends crystals through "/gold/use", or offers to go to the shop
 * when crystals are short.
 */
using System;
using UnityEngine;

public class Menu_ShopCategory : EX2D_GUIController
{
	[SerializeField] private EX2D_Button buttonBuyGem;
	[SerializeField] private EX2D_Button buttonRecoveryStamina;
	[SerializeField] private EX2D_Button buttonBoxExtend;
	[SerializeField] private EX2D_Button buttonCharacterChange;
	[SerializeField] private PrefabLocator _uiAdviceCharacterWindowLocator;
	private MyModel m_MyModel;

	/// <summary>
	/// The box extend button gets no press delegate here; its BoxExtend component is given this
	/// controller and the GUI collider layer instead.
	/// </summary>
	private void Awake() //Awake
	{
		buttonBuyGem.SetOnPressedDelegate(OnButtonBuyGemPressed);
		buttonRecoveryStamina.SetOnPressedDelegate(OnButtonRecoveryStaminaPressed);
		buttonCharacterChange.SetOnPressedDelegate(OnButtonCharacterChangePressed);

		buttonBoxExtend.GetComponent<BoxExtend>().SetGUIControler(this);
		buttonBoxExtend.GetComponent<BoxExtend>().bgMaskColliderLayer = LayerMaskDef.GUI;
	}

	#region API

	protected override void LoadAPIData()
	{
		// The advice window is initialised before the load so OnOpened can set its text and show
		// it.
		uiAdviceCharacterWindow.Init();

		m_ConnectCount++;
		Singleton<HTTPRequest2>.I.RequestAPI<UserMyModel>("/user/my", (mymodel) =>
		{
			// On an error the load is not counted as a success and m_MyModel stays unset.
			if (ReturnTitleWhenErrorOccured(mymodel))
				return;

			m_MyModel = mymodel.my;
			m_LoadSuccessCount++;
		});
	}

	protected override void OnLoadedData()
	{
		// The footer key is "Shop" while OpenFooter runs and "ShopCategory" afterwards.
		GUIManager.SetFooterKey("Shop");
		GUIManager.OpenFooter(this, OnEscape);
		GUIManager.SetFooterKey("ShopCategory");
	}

	#endregion API

	public override void OnOpened()
	{
		base.OnOpened();

		uiAdviceCharacterWindow.SetText(GameString.GetString(Message.Common_msg.SHOP_DESCRIPTION));

		uiAdviceCharacterWindow.Show();
	}

	public override void ShowShop(Action complete_fade_out)
	{
		// The fade-out callback is not used; this goes through the same path as the gem button.
		GoShop();
	}

	public override void OnEscape()
	{
		ShowHome(() => { Close(); });
	}

	private void OnButtonBuyGemPressed(EX2D_Button btn)
	{
		GoShop();
	}

	private void OnButtonRecoveryStaminaPressed(EX2D_Button btn)
	{
		RequestMyExt(userMyExtModel =>
		{
			RecoveryStaminaOrGuideToPurchaseGoldIfNeeded(userMyExtModel.myExt);
		});
	}

	private void OnButtonCharacterChangePressed(EX2D_Button btn)
	{
		// The completion callback is empty, so nothing runs after the transition.
		Singleton<GUIBgManager>.I.Transition(this, GUIManager.GetMenu<Menu_SelectCharacterList>(), () => { });
	}

	private void GoShop()
	{
		// The shop's background is hidden because the shop opens over this menu.
		var menu_shop = GUIManager.GetMenu<Menu_Shop>();
		menu_shop.EnableBackground(false);

		GUIManager.CloseFooter();
		GUIManager.OpenFooter(menu_shop, LayerMaskDef.GUIOverClip, () => { menu_shop.OnEscape(); });
		// Menu_Shop keeps an escape action that is already set and clears it when it closes, so
		// this must be assigned on every visit for escape to come back here.
		menu_shop.EscapeEvent = () =>
		{
			Singleton<GUIBgManager>.I.Transition(menu_shop, this, () => { });
		};
		Singleton<GUIBgManager>.I.Transition(this, menu_shop, () => { });
	}

	#region 行動力回復関連 行動力を回復させたりショップに誘導したり

	private void RecoveryStaminaOrGuideToPurchaseGoldIfNeeded(MyExtModel myExtModel)
	{
		//アクション数がMaxならダイアログを出す
		if (m_MyModel.CurrentAction == m_MyModel.maxAction)
		{
			Dialog.Open("None", GameString.GetString(Message.Common_msg.SHOP_STAMINA_MAX), EX2D_DialogType.OK);
			return;
		}

		// With at least RECOVER_GOLD_NUM crystals, a confirm dialog shows the cost and balance;
		// otherwise the user is offered the shop.
		if (myExtModel.gold >= MyExtModel.RECOVER_GOLD_NUM)
		{
			Dialog.CrystalDialog(string.Format(GameString.GetString(Message.Common_msg.CONFIRM_COSMO_REFRESH_SHOP),
				MyExtModel.RECOVER_GOLD_NUM),
				myExtModel.gold,
				MyExtModel.RECOVER_GOLD_NUM,
				(buttonType) =>
				{
					//コスモクリスタルを使って行動力を回復する
					if (buttonType == EX2D_DialogButtonType.YES)
						UseCristalForStamina();
				});
		}
		else
		{
			string text = GameString.GetString(Message.Common_msg.QUEST_RECOVER_ACTION);
			Dialog.Open("FadeIn", text, EX2D_DialogType.YESNO, (button) =>
			{
				//Yesだったらドリズラ画面へ
				if (button == EX2D_DialogButtonType.YES)
					GoShop();
			});
		}
	}

	public void UseCristalForStamina()
	{
		Singleton<GUIManager>.I.DispConnecting(true, true);
		// A cached token for "/gold/useaction" goes with the request and is cleared as soon as any
		// response arrives, error or not.
		Singleton<HTTPRequest2>.I.RequestAPI<GoldUseModel>("/gold/use", HTTP.MakePostParams2(
			"type", "action", "token", Singleton<LoginManager>.I.GenerateCachedToken("/gold/useaction")),
			(result =>
			{
				Singleton<GUIManager>.I.DispConnecting(false, false);
				Singleton<LoginManager>.I.ClearCachedToken("/gold/useaction");

				//エラーチェック
				var error = result.GetErrorCode();
				if (error != ErrorCode.NON_ERROR)
				{
					Dialog.ErrorDialog(result, errorCode =>
					{
						// Only ERR_UNKNOWN sends the user to the title after the dialog; other
						// errors just show it.
						if (errorCode == ErrorCode.ERR_UNKNOWN)
						{
							ReturnTitle();
						}
					});
					return;
				}

				// The returned my and myext models replace the local model and both caches.
				m_MyModel = result.my;
				Singleton<LocalCacheManager>.I.My.Update(new UserMyModel(m_MyModel));
				Singleton<LocalCacheManager>.I.MyExt.Update(new UserMyExtModel(result.myext));

				Dialog.Open("None", GameString.GetString(Message.Common_msg.RESULT_LVUP_CHARGE), EX2D_DialogType.OK);
			}));
	}

	#endregion 行動力回復関連 行動力を回復させたりショップに誘導したり

	private UIAdviceCharacterWindow uiAdviceCharacterWindow
	{
		get { return _uiAdviceCharacterWindowLocator.GetInstance<UIAdviceCharacterWindow>(); }
	}
}
