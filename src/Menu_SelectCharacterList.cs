/*
 * Lets the player page through the character list from "/chara/list". For each character it shows
 * the name, a free-change caption and a head model, and OK passes the chosen character's ID to
 * Menu_EquipmentChange. LoadAPIData runs first: it wires the buttons, fills the description and
 * requests the list that every later step reads from m_CharaModels. Each arrow press moves the
 * wrapped index, slides the model out, rebuilds the view and slides the model back in from the
 * other side.
 */
using UnityEngine;

public class Menu_SelectCharacterList : EX2D_GUIController
{
	[SerializeField] private PrefabLocator _equipmentDetailModelLocator;

	[SerializeField] private TextMesh textCharacterName;

	[SerializeField] private TextMesh textDescription;

	[SerializeField] private EX2D_Button buttonRightArrow;

	[SerializeField] private EX2D_Button buttonLeftArrow;

	[SerializeField] private EX2D_Button buttonOk;

	[SerializeField] private GameObject freeCaption;

	[SerializeField] private TextMeshHelper textFreeCaption;

	private CharaModels m_CharaModels;

	private int _currentCharaIndex;

	private EquipmentDetailModel equipmentDetailModel {
		get{ return this._equipmentDetailModelLocator.GetInstance<EquipmentDetailModel>(); }
	}

	/// <summary>
	/// The setter wraps any value into 0..Count-1; with 5 characters, -1 becomes 4 and 5 becomes 0.
	/// With no list or an empty list, it pins the index to 0.
	/// </summary>
	private int currentCharaIndex {
		get{ return this._currentCharaIndex;}
		set{
			if (this.m_CharaModels == null || this.m_CharaModels.charas.Count <= 0) {
				this._currentCharaIndex = 0;
				return;
			}
			// Count is added until the value is non-negative, so -7 with 5 characters becomes 3
			// before the modulo.
			while (value < 0) {
				value += this.m_CharaModels.charas.Count;
			}
			this._currentCharaIndex = value % this.m_CharaModels.charas.Count;
		}
	}

	private void Initialize() {
		buttonRightArrow.SetOnPressedDelegate(new OnButtonPressedDelegate(OnRightButtonPressed));
		buttonLeftArrow.SetOnPressedDelegate(new OnButtonPressedDelegate(OnLeftButtonPressed));
		// OK waits for the RequestMyExt callback before acting.
		buttonOk.SetOnPressedDelegate(delegate (EX2D_Button btn) {
			this.RequestMyExt(delegate(UserMyExtModel userMyExtModel) {
				this.OnButtonOkPressed(btn, userMyExtModel.myExt);
			});
		});
		var characterChangeDescription = string.Format(GameString.GetString(Message.Common_msg.CHARACTER_CHANGE_DESCRIPTION),
		                                               MyExtModel.COST_TO_CHANGEC_CHARACTER);
		// The formatted text is wrapped by the TextWordWrapper on the same object before it is
		// shown.
		this.textDescription.text = this.textDescription.GetComponent<TextWordWrapper>().WrapText(characterChangeDescription);

		// The tweener is initialised here, before any Set or PlayTween call uses it.
		this._equipmentDetailModelLocator.GetComponent<ToggleTransformTweener>().Init();

		// The list is not loaded yet, so this always sets the index to 0.
		this.currentCharaIndex = 0;
	}

	/// <summary>
	/// Needs a loaded list, because each step dereferences GetCurrentCharacter(), which returns
	/// null without one.
	/// </summary>
	private void UpdateViews() {
		this.textCharacterName.text = this.GetCurrentCharacter().name;

		// 無料回数の表示
		if (this.GetCurrentCharacter().freeCount > 0) {
			this.freeCaption.SetActive(true);
			this.freeCaption.transform.localScale = Vector3.one;
			this.freeCaption.GetComponent<iTweenEvent>().Play();

			var textFreeCount = string.Format(GameString.GetString(Message.Common_msg.CHARACTER_CHANGE_FREE),
			                                  this.GetCurrentCharacter().freeCount.ToString());
			this.textFreeCaption.SetText(textFreeCount);
		}
		else {
			this.freeCaption.GetComponent<iTweenEvent>().Stop();
			this.freeCaption.SetActive(false);
		}

		// The model is hidden and reset before loading so the previous character is not seen; the
		// StartLoad callback shows it again.
		this.equipmentDetailModel.gameObject.SetActive(false);
		this.equipmentDetailModel.ResetChara();

		this.equipmentDetailModel.SetModelInfo(this.GetCurrentCharacter(), null, null, null, this.GetCurrentCharacter().weapon.ToWeaponParameter().GetWeaponType());
		this.equipmentDetailModel.StartLoad(EQUIPMENT_TYPE.HEAD, LayerMaskDef.GUI, delegate(GameObject obj) {
			this.equipmentDetailModel.gameObject.SetActive(true);

			this.SetMaskedObject(obj);
		});
	}

	/// <summary>
	/// Adapts the tweener's GameObject callback to a plain action.
	/// </summary>
	private void PlayTween(string tweenName, System.Action onAnimationFinished) {
		this._equipmentDetailModelLocator.GetComponent<ToggleTransformTweener>().PlayTween(tweenName, delegate(GameObject obj) {
			onAnimationFinished();
		});
	}

	private void SetTweenTransform(string tweenName) {
		this._equipmentDetailModelLocator.GetComponent<ToggleTransformTweener>().Set(tweenName);
	}

	/// <summary>
	/// Wires the controls before starting the request, so they are ready whenever the data arrives.
	/// </summary>
	protected override void LoadAPIData(){
		Initialize();
		RequiestAndCacheModels();
	}

	protected override void OnLoadedData(){


	}

	public override void OnEscape () {
		ReturnToShopCategory();
	}
	
	
	public override void OnOpened(){
		base.OnOpened();

		this.UpdateViews();

		this.PlayTween("Show", ()=>{});

		GUIManager.GetMenu<Menu_Face>().Open("None");
		GUIManager.GetMenu<Menu_Title>().Open("None");

		// Footer back leads to the shop category, like OnEscape, and footer home leads to the home
		// screen.
		GUIManager.OpenFooter(this, ReturnToShopCategory, GoHome);
		GUIManager.SetFooterKey("CharacterSelect");
	}

	public override void OnClosed() {
		base.OnClosed();		
	}

	/// <summary>
	/// Updates the inherited request counters. On failure an error dialog is shown, ERR_UNKNOWN
	/// returns to the title, and m_CharaModels keeps its old value. The optional callback runs only
	/// on success.
	/// </summary>
	private void RequiestAndCacheModels(System.Action onRequestAPIFinished = null) {
		m_ConnectCount++;	// リクエストタブ数増加
		
		Singleton<HTTPRequest2>.I.RequestAPI<CharaModels>(
			"/chara/list",
			delegate(CharaModels chara_model) {
				if (chara_model.IsError()) {
					Dialog.ErrorDialog(chara_model, delegate (ErrorCode errorCode) {
						switch (errorCode) {
						
						case ErrorCode.ERR_UNKNOWN:
							ReturnTitle();
							break;
						default:
							break;
						}
					});
					
					m_LoadFailedCount++;	// API受信失敗タブ数増加
					return;
				}
				
				m_CharaModels = chara_model;
				
				m_LoadSuccessCount++;	// API受信成功タブ数増加
				if (onRequestAPIFinished != null)
					onRequestAPIFinished();
			},
			null);
	}

	/// <summary>
	/// The model slides out to the right, is rebuilt, is jumped to the "Left" pose, then plays
	/// "Show" so the new character enters from the left.
	/// </summary>
	private void OnRightButtonPressed(EX2D_Button btn) {
		this.currentCharaIndex++;

		this.PlayTween("Right", delegate() {
			this.UpdateViews();

			this.SetTweenTransform("Left");
			this.PlayTween("Show", ()=>{});
		});

	}
	
	private void OnLeftButtonPressed(EX2D_Button btn) {
		this.currentCharaIndex--;

		this.PlayTween("Left", delegate() {
			this.UpdateViews();

			this.SetTweenTransform("Right");
			this.PlayTween("Show", ()=>{});
		});
	}

	private void OnButtonOkPressed(EX2D_Button btn, MyExtModel myExtModel) {
		var characterChange = GUIManager.GetMenu<Menu_EquipmentChange>();

		// The ID is set before the transition so the next menu has it when it opens.
		characterChange.SelectedCharacterID = this.GetCurrentCharacter().charaId;

		Singleton<GUIBgManager>.I.Transition(this, characterChange, ()=> {

		}, null, "bg_party");
	}

	private CharaModel GetCurrentCharacter() {
		if (this.m_CharaModels == null)
			return null;

		return this.m_CharaModels.charas[this.currentCharaIndex];
	}



	private void ReturnToShopCategory() {
		var shopMenu = GUIManager.GetMenu<Menu_ShopCategory>();
		Singleton<GUIBgManager>.I.Transition(this, shopMenu, null, null, "bg_02", true);
	}

	/// <summary>
	/// ホーム画面へ遷移するためのメソッド
	/// </summary>
	private void GoHome() {
		ShowHome();
	}

	/// <summary>
	/// ショップのメニューへ遷移するメソッド
	/// キャラの入れ替えで遷移してきているかもしれないので
	/// ecapeした時には直前のものに戻るようする
	/// </summary>
	private void GoShop() {
		Menu_Shop shopMenu = GUIManager.GetMenu<Menu_Shop>();
		shopMenu.EnableBackground(false);
		GUIManager.CloseFooter();
		// The footer is reopened on the shop menu, so its back key calls shopMenu.OnEscape.
		GUIManager.OpenFooter(shopMenu, LayerMaskDef.GUIOverClip, () => {shopMenu.OnEscape();}, null);
		shopMenu.EscapeEvent = () => {Singleton<GUIBgManager>.I.Transition(shopMenu, this, () => {}, null, "bg_02", true);};
		Singleton<GUIBgManager>.I.Transition(this, shopMenu, () => {}, null, "bg_02", true);
	}

	/// <summary>
	/// Any existing MaskedObject is destroyed and a new one added to the freshly loaded model.
	/// </summary>
	private void SetMaskedObject(GameObject obj) {
		MaskedObject maskedObject = obj.GetComponent<MaskedObject>();
		if(maskedObject != null) {
			Destroy(maskedObject);
		}
		obj.AddComponent<MaskedObject>();
	}
}
