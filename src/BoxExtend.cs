/*
 * Shows the player's equipment count against box capacity and runs the paid box-extension flow
 * behind a button. Both paths read the My, MyExt and Equipments models through the local cache.
 * The extension asks for confirmation, posts a token-guarded request, refreshes the cached models
 * and the shown text, and finishes by raising onRequestFinished. guiController must be set through
 * ShowText or SetGUIControler before the button does anything.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BoxExtend : MonoBehaviour
{
	public System.Action onRequestFinished;

	[SerializeField] private TextMesh textMessage;
	[SerializeField] private EX2D_Button extendButton;
	private EX2D_GUIController guiController;
	public LayerMaskDef bgMaskColliderLayer = LayerMaskDef.GUI;

	/// <summary>
	/// 通信中フラグ
	/// </summary>
	private bool isConnecting;

	void Awake()
	{
		if (extendButton != null) {
			// The lambda reads the onRequestFinished field at press time, so a callback assigned
			// after Awake is still used.
			extendButton.SetOnPressedDelegate((EX2D_Button btn) => {
				RequestBoxExtend(onRequestFinished);
			});
		}
		isConnecting = false;
	}

	/** 表示 */
	public void ShowText(EX2D_GUIController guiController)
	{
		this.guiController = guiController;
		GetModels((userMyModel, userMyExtModel, equipments) => {
			if (textMessage == null) {
				return;
			}
			// Counts only non-plain equipment; with 12 such items and boxCount 50, the label ends
			// in " 12/50".
			var haveEquipmentCount = equipments.equipments.FindAll(c => !c.IsPlain()).Count;
			textMessage.text = GameString.GetString(Message.Common_msg.HAVING_COUNT) + " " + haveEquipmentCount + "/" 
				+ userMyModel.my.boxCount;
		});
	}

	/*** guiControllerをセット ***/
	public void SetGUIControler(EX2D_GUIController guiController){
		this.guiController = guiController;
	}

	/**
	 * モデルを取得
	 * user/my
	 * user/myext
	 * equipments
	 * @param onReqestComplete
	 */
	private void GetModels(System.Action<UserMyModel, UserMyExtModel, EquipmentsModel> onReqestComplete) {
		// Fetches the three models one after another, each inside the previous callback, and calls
		// onReqestComplete only once all three have arrived.
		Singleton<LocalCacheManager>.I.My.get(responseUserMyModel => {
		Singleton<LocalCacheManager>.I.MyExt.get(responseUserMyExtModel => {
		Singleton<LocalCacheManager>.I.Equipments.get(responseEquipments => {
			onReqestComplete(responseUserMyModel, responseUserMyExtModel, responseEquipments);
		});
		});
		});
	}

	/**
	 * 装備BOX拡張を行う
	 */
	private void RequestBoxExtend(System.Action onRequestFinished)
	{
		// 多重通信を防止する
		if (guiController == null || isConnecting) {
			// Without a controller the shop cannot be opened, and isConnecting is true only while
			// the extend request is in flight.
			return;
		}
		// パラメータを作成
		string tokenkey = "/gold/useextendbox";
		Dictionary<string, string> post = new Dictionary<string, string>();
		post["type"] = "extendbox";
		post["token"] = Singleton<LoginManager>.I.GenerateCachedToken(tokenkey);
		
		// IDで共通部使用API通信
		GetModels((userMyModel, userMyExtModel, equipments) => {
			// ジェムが無い場合は確認ダイアログを出す
			if (userMyExtModel.myExt.gold == 0) {
				// Only a balance of exactly zero takes this branch; any positive balance goes on
				// to the confirmation dialog.
				string message = string.Format(
					GameString.GetString(Message.Common_msg.CONTINUE_PURCHASE_BODY),
					MyExtModel.BOX_EXTEND_GEM_COUNT, userMyExtModel.myExt.gold);
				// Either answer finishes the request; YES also opens the shop.
				Dialog.Open("ScaleIn", message, EX2D_DialogType.YESNO, (buttonType) => {
					// ゲーム内通貨が足りない為、中断する
					InvokeOnRequestFinished(ErrorCode.NON_ERROR);
					if (buttonType == EX2D_DialogButtonType.YES) {
						guiController.ShowShop(null);
					}
				}, null);
				return;
			}
			
			// 「装備を拡張しますか？」を出す
			Dialog.BoxExtendDialog(
				string.Format(
					GameString.GetString(Message.Common_msg.EXTEND_EQUIPMENT_BOX),
					MyExtModel.BOX_EXTEND_GEM_COUNT,
					MyExtModel.BOX_EXTEND_BOX_COUNT),
				userMyExtModel.myExt.gold,
				MyExtModel.BOX_EXTEND_GEM_COUNT,
				equipments.WithoutPlainCount(),
				userMyModel.my.boxCount,
				delegate(EX2D_DialogButtonType buttonType) {
					// YESを押した
					if (buttonType == EX2D_DialogButtonType.YES) {
						// 拡張に使用するゲーム内通貨を取得する
						Singleton<GUIManager>.I.DispConnecting(true, true, bgMaskColliderLayer);
						// Set only once the call is sent, so the guard above blocks repeat presses
						// while the response is pending.
						isConnecting = true;
						Singleton<HTTPRequest2>.I.RequestAPI<ExtendBoxModel>(
							"/gold/use",
							post,
							(result) => {
								Singleton<GUIManager>.I.DispConnecting(false, false);
								isConnecting = false;
								// トークンキャッシュクリア
								Singleton<LoginManager>.I.ClearCachedToken(tokenkey);
								ErrorCode err = result.GetErrorCode();
								// 通信に失敗した場合
								if (err != ErrorCode.NON_ERROR) {
									// Closing the error dialog finishes the request, so
									// onRequestFinished fires on failure as well.
									Dialog.ErrorDialog(result, InvokeOnRequestFinished);
									return;
								}
								// ローカルキャッシュの初期化
								Singleton<LocalCacheManager>.I.My.Clear();

								// Runs after the My cache was cleared, so the label refetches the
								// extended boxCount.
								ShowText(guiController);
								// Copies the remaining gold from the response into the cached
								// MyExt instead of refetching it.
								userMyExtModel.myExt.gold = result.myext.gold;
								Singleton<LocalCacheManager>.I.MyExt.Update(userMyExtModel);
								Dialog.OKDialog(GameString.GetString(Message.Common_msg.BOX_EXTEND_COMPLETE), () => {
									InvokeOnRequestFinished(ErrorCode.NON_ERROR);
								});
							},
							null,
							false);
					// NOを押した
					} else {
						InvokeOnRequestFinished(ErrorCode.NON_ERROR);
					}
				});
		});
	}

	/// <summary>
	/// リクエスト終了コールバックを実行
	/// </summary>
	/// <param name="error">エラー.</param>
	private void InvokeOnRequestFinished(ErrorCode error)
	{
		if (onRequestFinished != null) {
			onRequestFinished();
		}
	}
}
