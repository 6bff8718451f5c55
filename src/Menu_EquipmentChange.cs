/*
 * Runs a screen for editing one character's name, face, eye and gender, previews the edits on a
 * rotatable model, and submits them to the server. LoadAPIData fetches the equipment list and then
 * the character list. It clones the selected character into an editing copy and records that
 * character's weapon, head and body ids; OnLoadedData then sets up the footer, labels and preview.
 * Buttons change only the copy. OK fetches the user's gold, runs the checks and then calls
 * RequestChangeAvatar. On success that updates the local caches for the character, its equipment
 * owners and gold, then returns to the shop category screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class Menu_EquipmentChange : EX2D_GUIController 
{
	public int SelectedCharacterID;
	
	/// <summary>
	/// Generated once data is loaded and regenerated after each successful change, then sent as the
	/// "token" parameter of the change request.
	/// </summary>
	private string m_CacheToken;
	EquipmentsModel	m_EquipmentsModel				= null;
	CharaModels		m_CharacterModels				= null;
	/// <summary>
	/// Every edit goes to this copy, while m_SelectedCharaModel stays the baseline that OK compares
	/// against to detect a modification.
	/// </summary>
	CharaModel		m_EditingChatacterModel			= null;
	/// <summary>
	/// Load-time equipment ids of the selected character, compared with the server's returned
	/// character to find which slots changed owner.
	/// </summary>
	int				m_BeforeWeaponId;
	int				m_BeforeHeadId;
	int				m_BeforeBodyId;

	
	#region Inspector 

	public GameObject		CharacterChangeGroup;
	
	[SerializeField]PrefabLocator	_equipmentDetailModelLocator;

	[SerializeField]private TextMesh TextEye;
	[SerializeField]private TextMesh TextFace;
	[SerializeField]private TextMesh TextGender;
	[SerializeField]private TextMesh TextCharaName;
	[SerializeField]private Color DefaultLabelColor;
	[SerializeField]private Color SelectedLabelColor;
	#endregion

	#region Event Handler
	protected override void LoadAPIData()
	{
		// Counted once although two requests are chained; success or failure is counted only for
		// the second, after both models exist.
		m_ConnectCount++;

		Singleton<HTTPRequest2>.I.RequestAPI( "/equipment/list", (EquipmentsModel equipments_model) => {
			if( ReturnTitleWhenErrorOccured( equipments_model ) ) return;
			m_EquipmentsModel	 = equipments_model;
			Singleton<HTTPRequest2>.I.RequestAPI( "/chara/list", (CharaModels chara_models) => {
				if( chara_models.IsError() )
				{
					Dialog.ErrorDialog( chara_models, (ErrorCode errorCode) => {
						switch(errorCode)
						{
						case ErrorCode.ERR_UNKNOWN:
							ReturnTitle();
							break;
						}
					} );
					m_LoadFailedCount++;
					return;
				}

				m_LoadSuccessCount++;

				m_CharacterModels		= chara_models;
				// m_SelectedCharaModel reads m_CharacterModels, so it gives a character only after
				// the assignment just above.
				m_EditingChatacterModel	= m_SelectedCharaModel.Clone();
				m_BeforeWeaponId		= m_SelectedCharaModel.weapon.id;
				m_BeforeHeadId			= m_SelectedCharaModel.head.id;
				m_BeforeBodyId			= m_SelectedCharaModel.body.id;
			});
		});
	}
	
	protected override void OnLoadedData()
	{
		GUIManager.OpenFooter( this, 
		                      ()=>{ BackToCharacterSelect(); }, 
		                      ()=>{ ShowHome(); } );
		GUIManager.SetFooterKey( "CharacterChange" );
		
		TextCharaName.text 					= m_SelectedCharaModel.name;

		SetTitle( m_SelectedCharaModel.name );
		m_CacheToken = Singleton<LoginManager>.I.GenerateToken();
		RefreshCharacterModel();
		// Passing false keeps every label in DefaultLabelColor on first display.
		ReflectCharaDataToText( m_SelectedCharaModel, false );
		
		_equipmentDetailModelLocator.GetComponent<ToggleTransformTweener>().Init();
	
	}

	public override void OnOpened()
	{
		base.OnOpened ();
		
		Singleton<UITutorialManager>.I.OpenTutObjects(this);
		_equipmentDetailModelLocator.GetComponent<ToggleTransformTweener>().PlayTween( "Show" );
	}
	
	public override void OnClosed()
	{
		base.OnClosed();
	}
	
	/// <summary>
	/// Builds string keys from the avatar: the eye number after "EYE", the second character of face
	/// after "FACE", and MALE when face contains "m". For example face "f2" with eye 3 gives the
	/// keys "EYE3", "FACE2" and "FEMALE". face must have at least two characters.
	/// </summary>
	public void ReflectCharaDataToText(CharaModel charaModel, bool changeColor) {
		SetTextAndChangeColorIfSelected(TextEye, GameString.GetString("EYE" + charaModel.avatar.eye), changeColor);
		SetTextAndChangeColorIfSelected(TextFace, GameString.GetString("FACE" + charaModel.avatar.face.Substring(1, 1)), changeColor);
		SetTextAndChangeColorIfSelected(TextGender, GameString.GetString((charaModel.avatar.face.Contains("m") ? "MALE" : "FEMALE")), changeColor);
	}

	// キャラクターのモデル変形した際に再ロード掛けます
	private void RefreshCharacterModel ()
	{
		// Runs on load and after gender or face edits; eye edits call SetEyeType instead and do
		// not reload the model.
		equipmentDetailModel.SetModelInfo(m_EditingChatacterModel, null, null, null, m_EditingChatacterModel.weapon.ToWeaponParameter().GetWeaponType());
		equipmentDetailModel.StartLoad( EQUIPMENT_TYPE.HEAD, LayerMaskDef.GUI, (GameObject obj) => {} );
		PlayTrialVoice();
	}

	private void SetTextAndChangeColorIfSelected(TextMesh textMesh, string text, bool changeColor) {
		// A label is highlighted only when it had text and this call changes it, so the highlight
		// marks what the last press changed. Example: eye going from label A to B highlights it; a
		// later face press leaves the eye text unchanged and resets it to the default color.
		bool isSelected = changeColor && string.IsNullOrEmpty(textMesh.text) == false && textMesh.text != text;
		textMesh.text = text;
		textMesh.color = isSelected ? SelectedLabelColor : DefaultLabelColor;
	}
					
	public void OnButtonCharaFaceChangePressed(EX2D_Button button)
	{
		// Direction comes from the GameObject name: "Next" increments and any other name
		// decrements. AliasName picks the attribute.
		bool isSelectNext = (button.GetComponent<EX2D_Button>().name=="Next");
		bool isMale = (m_EditingChatacterModel.avatar.face.Contains("m"));

		if(button.GetComponent<EX2D_Button>().AliasName == "eye")
		{
			if(isSelectNext) m_EditingChatacterModel.avatar.eye++;
			else m_EditingChatacterModel.avatar.eye--;
			// Wraps within 1..3: eye 3 with Next becomes 4 and then 1; eye 1 with Prev becomes 0
			// and then 3.
			if (m_EditingChatacterModel.avatar.eye < 1) {
				m_EditingChatacterModel.avatar.eye = 3;
			} else if(m_EditingChatacterModel.avatar.eye > 3) {
				m_EditingChatacterModel.avatar.eye = 1;
			}

			equipmentDetailModel.SetEyeType (isMale, m_EditingChatacterModel.avatar.eye);
		}
		else if(button.GetComponent<EX2D_Button>().AliasName == "gender")
		{
			// A face code is one gender letter plus one digit, so toggling gender keeps the digit:
			// "m2" becomes "f2".
			var faceID = int.Parse (m_EditingChatacterModel.avatar.face.Substring (1, 1));
			var sex = "m";
			// 現在の値がmaleだったとき
			if (m_EditingChatacterModel.IsMan()) {
				sex = "f";
			}
			m_EditingChatacterModel.ChangeGender(sex + faceID);
			RefreshCharacterModel();
		}
		else if(button.GetComponent<EX2D_Button>().AliasName == "face" )
		{
			string old_face = m_EditingChatacterModel.avatar.face;
			string gender = m_EditingChatacterModel.avatar.face.Substring(0, 1);
			int faceID = int.Parse(m_EditingChatacterModel.avatar.face.Substring(1, 1));
			if(isSelectNext){
				faceID++;
			} else {
				faceID--;
			}
			// Wraps the same way as eye, so "f3" with Next becomes "f1" while the gender letter is
			// kept.
			if (faceID < 1) {
				faceID = 3;
			} else if(faceID > 3) {
				faceID = 1;
			}
			string face = gender + faceID;
			m_EditingChatacterModel.avatar.face = face;
			// A head model name that embeds the face code has "m1" swapped for "m2"; one holding the
			// "%s" marker takes the new face when the preview loads it.
			m_EditingChatacterModel.head.model = m_EditingChatacterModel.head.model.Replace(old_face, face);
			RefreshCharacterModel();

		}
		// Runs for every alias so the labels and their highlights follow the edit.
		ReflectCharaDataToText(m_EditingChatacterModel, true);
	}
	
	void OnButtonEquipmentChangeOK(MyExtModel myExtModel)
	{
		bool isModified = false;
		// Only name, gender, face and eye count as a change; equipment is not compared.
		isModified |= m_SelectedCharaModel.name != m_EditingChatacterModel.name;
		isModified |= m_SelectedCharaModel.IsMan() != m_EditingChatacterModel.IsMan();
		isModified |= m_SelectedCharaModel.avatar.face != m_EditingChatacterModel.avatar.face;
		isModified |= m_SelectedCharaModel.avatar.eye != m_EditingChatacterModel.avatar.eye;
		
		if( !isModified )
		{
			Dialog.Open( "ScaleIn",
			            GameString.GetString(Message.Common_msg.CHARACTER_CHANGE_NOT_MODIFIED),
			            EX2D_DialogType.OK,
			            (buttonType) => {
			});
			return;
		}
		
		bool isEnoughGold = myExtModel.gold >= MyExtModel.COST_TO_CHANGEC_CHARACTER;
		bool isUseFreeChange = m_SelectedCharaModel.freeCount > 0;
		
		// The purchase prompt appears only when there is neither enough gold nor a free change. It
		// shows the cost and the current gold, and YES opens the shop.
		if(!isEnoughGold && !isUseFreeChange )
		{
			string msg = string.Format( GameString.GetString( Message.Common_msg.CONTINUE_PURCHASE_BODY ), MyExtModel.COST_TO_CHANGEC_CHARACTER, myExtModel.gold );
			Dialog.Open( "ScaleIn", msg, EX2D_DialogType.YESNO, (buttonType) => {
				if(buttonType == EX2D_DialogButtonType.YES) {
					GoShop();
				}
			});
			return;
		}
		
		// The name is checked only after the cost check, so a user lacking gold sees the shop
		// prompt first.
		if( !m_EditingChatacterModel.name.CheckLength(1,8) )
		{
			Dialog.ErrorDialog( Message.error_msg.ERR_CHARA_NAME_TOO_LONG );
			return;
		}
		
		GENDER editedCharacterGender = m_EditingChatacterModel.IsMan() ? GENDER.MALE : GENDER.FEMALE;
		// True when every other character already has the edited character's gender, meaning the
		// roster would have no opposite gender; this character is skipped by charaId. A roster
		// holding only this character also yields true.
		bool isNotContainsOppsiteSex = m_CharacterModels.charas.TrueForAll( chara => {
			GENDER gender = chara.IsMan() ? GENDER.MALE : GENDER.FEMALE;
			return m_EditingChatacterModel.charaId == chara.charaId 
					|| editedCharacterGender == gender;
			});
		if( isNotContainsOppsiteSex ) // 異性がいない場合には確認ダイアログを出す
		{
			Dialog.Open( "None", 
			            GameString.GetString(Message.Common_msg.CHARACTER_CHANGE_SAME_GENDER),
			            EX2D_DialogType.YESNO, 
			            (buttonType) => {
				switch(buttonType)
				{
				// Both YES and OK proceed; any other button drops the request.
				case EX2D_DialogButtonType.YES:
				case EX2D_DialogButtonType.OK:
					RequestChangeAvatar( myExtModel );
					break;
				}
			});
			return;
		}
		
		RequestChangeAvatar( myExtModel );
	}
	
	void RequestChangeAvatar( MyExtModel myExtModel )
	{
		bool isUseFreeChange = m_EditingChatacterModel.freeCount > 0;
		// A free change costs 0, and this same cost is shown in the crystal dialog.
		int cost = isUseFreeChange ? 0 : MyExtModel.COST_TO_CHANGEC_CHARACTER;
		
		string msgChange = string.Format( GameString.GetString( Message.Common_msg.SUBMIT_CHANGE_CHARA ), m_EditingChatacterModel.name );
		Dialog.CrystalDialog( msgChange, myExtModel.gold, cost, (buttonType) => {
			if(buttonType == EX2D_DialogButtonType.YES) {
				// サーバーにデータ送信
				var paramDic = new Dictionary<string, string>();
				paramDic["charaId"] = m_EditingChatacterModel.charaId.ToString();
				paramDic["name"] = m_EditingChatacterModel.name;
				paramDic["face"] = m_EditingChatacterModel.avatar.face;
				paramDic["eye"] = m_EditingChatacterModel.avatar.eye.ToString();
				paramDic["token"] = m_CacheToken;
				
				// The connecting indicator is hidden on both the error path and the success path
				// before any dialog opens.
				Singleton<GUIManager>.I.DispConnecting(true, false, LayerMaskDef.Default);
				Singleton<HTTPRequest2>.I.RequestAPI( "/chara/changeavatar", paramDic,	(ChangeAvaterModel changeAvaterModel) => {
					if(changeAvaterModel.IsError())
					{
						Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
						Dialog.ErrorDialog( changeAvaterModel, (ErrorCode errorCode) => {
							m_LoadFailedCount++;
							switch(errorCode)
							{
							case ErrorCode.ERR_UNKNOWN:
								ReturnTitle();
								break;
							}
						} );
						return;
					}
					Singleton<GUIManager>.I.DispConnecting(false, false, LayerMaskDef.Default);
					m_CacheToken = Singleton<LoginManager>.I.GenerateToken();
					
					var modifiedChara = changeAvaterModel.chara;
					// Replaces the cached entry whose charaId matches the server's returned
					// character, then saves the whole list.
					int index = m_CharacterModels.charas.FindIndex(c => c.charaId == modifiedChara.charaId);
					m_CharacterModels.charas[index] = modifiedChara;
					
					Singleton<LocalCacheManager>.I.UserChara.Update(m_CharacterModels);
					
					// Each slot whose id differs from the snapshot puts its old id in removed and
					// its new id in equiped. Example: weapon 10 changed to 12 sets equipment 10's
					// equipCharaId to -1 and gives 12 this charaId. Ids not in the list are
					// skipped, and the equip loop runs last, so its assignment wins for an id in
					// both lists.
					List<int>	removed	= new List<int>();
					List<int>	equiped	= new List<int>();
					if (modifiedChara.weapon.id != m_BeforeWeaponId) {
						removed.Add( m_BeforeWeaponId );
						equiped.Add( modifiedChara.weapon.id );
					}
					if (modifiedChara.head.id != m_BeforeHeadId) {
						removed.Add( m_BeforeHeadId );
						equiped.Add( modifiedChara.head.id );
					}
					if (modifiedChara.body.id != m_BeforeBodyId) {
						removed.Add( m_BeforeBodyId );
						equiped.Add( modifiedChara.body.id );
					}
					
					foreach( var r in removed ) {
						int equipmentIndex = m_EquipmentsModel.equipments.FindIndex(c => c.id == r);
						if (equipmentIndex >= 0) m_EquipmentsModel.equipments[equipmentIndex].equipCharaId = -1;
					}
					foreach( var r in equiped ) {
						int equipmentIndex = m_EquipmentsModel.equipments.FindIndex(c => c.id == r);
						if (equipmentIndex >= 0) m_EquipmentsModel.equipments[equipmentIndex].equipCharaId = modifiedChara.charaId;
					}

					Singleton<LocalCacheManager>.I.Equipments.Update(m_EquipmentsModel);

					// Gold is deducted locally only when no free change applied, matching the cost
					// shown earlier.
					if( m_EditingChatacterModel.freeCount <= 0 )
					{
						myExtModel.gold -= MyExtModel.COST_TO_CHANGEC_CHARACTER;
						Singleton<LocalCacheManager>.I.MyExt.Update( new UserMyExtModel( myExtModel ) );
					}
					
					Dialog.Open( "ScaleIn",
					            GameString.GetString( Message.Common_msg.CHARACTER_CHANGE_RESULT ) ,
					            EX2D_DialogType.OK,
					            (btn) => {
						BackToShopCategory();
					});
				});
			}
		} );
	}
	
	public void OnButtonEquipmentChangeCancel()
	{
		BackToCharacterSelect();
	}
	
	
	
	public void OnChangeCharaName( EX2D_Button iButton )
	{
		iButton.GetComponent<Keyboard>().Open( (result,text) => {
			if( result == Keyboard.RESULT.SUCCESS )
			{
				iButton.GetComponentInChildren<TextMesh>().text = text;
				m_EditingChatacterModel.name = text;
			}
		});
	}
	#endregion 

	#region override
	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition) {
		// Drags with squared length under 5 (length under about 2.24) are ignored and left
		// unconsumed. Otherwise the model turns about its up axis by the negated horizontal delta:
		// dx 10 gives -10 degrees.
		if( deltaPosition.sqrMagnitude < 5f)
			return false;
		
		// モデルの回転変更
		_equipmentDetailModelLocator.transform.Rotate(Vector3.up, deltaPosition.x * -1f);
		
		return true;
	}
	
	public override void OnButtonPressed(EX2D_Button iButton)
	{
		// While the footer is the tutorial target, no button here responds. While this menu is the
		// target, only the tutorial's button works, ListItemEquipment only under EquipmentBody,
		// and each accepted press advances the tutorial.
		if( Singleton<UITutorialManager>.I.IsMatchMenu(GUIManager.GetMenu<Menu_Footer>().GetType(), string.Empty) )
			return;
		
		if( Singleton<UITutorialManager>.I.IsMatchMenu(GetType(), string.Empty) )
		{
			if( !Singleton<UITutorialManager>.I.IsMatchButton(iButton.name) )
				return;
			
			if(iButton.name.Equals("ListItemEquipment") && !iButton.transform.parent.name.Equals("EquipmentBody"))
				return;
			
			Singleton<UITutorialManager>.I.Next();
		}
		
		switch(iButton.name)
		{
		case "NamePlate": OnChangeCharaName( iButton ); break;
		case "Next":
		case "Prev": OnButtonCharaFaceChangePressed(iButton); break;
		case "ButtonCharaCancel": OnButtonEquipmentChangeCancel(); break;
		// Gold is fetched fresh before the checks so they use the current balance.
		case "ButtonCharaOK": RequestMyExt((UserMyExtModel userMyExtModel) => { OnButtonEquipmentChangeOK( userMyExtModel.myExt); } ); break;
		}
		
		base.OnButtonPressed(iButton);
	}
	
	public override void OnEscape()
	{
		BackToCharacterSelect();
	}
	#endregion
	
	/// <summary>
	/// Cancel, escape and the footer's back action all return here with the "bg_02" background.
	/// </summary>
	private void BackToCharacterSelect()
	{
		EX2D_GUIController selectCharaList = GUIManager.GetMenu<Menu_SelectCharacterList>();
		Singleton<GUIBgManager>.I.Transition( this, selectCharaList, null, null, "bg_02" );
	}

	private void BackToShopCategory() {
		EX2D_GUIController shopCategory = GUIManager.GetMenu<Menu_ShopCategory>();
		Singleton<GUIBgManager>.I.Transition( this, shopCategory, null, null, "bg_02" );
	}

	/// <summary>
	/// Opens the shop over this screen with its own footer. Its escape transitions back here with
	/// the "bg_party" background.
	/// </summary>
	private void GoShop() {
		Menu_Shop shopMenu = GUIManager.GetMenu<Menu_Shop>();
		shopMenu.EnableBackground(false);
		GUIManager.CloseFooter();
		GUIManager.OpenFooter(shopMenu, LayerMaskDef.GUIOverClip, () => { shopMenu.OnEscape(); }, null );
		shopMenu.EscapeEvent = () => {
			Singleton<GUIBgManager>.I.Transition(shopMenu, this, () => {}, null, "bg_party" );
		};

		Singleton<GUIBgManager>.I.Transition(this, shopMenu, () => {}, null, "bg_02" );
	}

	private void PlayTrialVoice() {
		// Face codes outside m1..m3 and f1..f3 fall back to the m1 voice.
		string soundName = Singleton<Sounds>.I.UISE.m1_try;
		switch(m_EditingChatacterModel.avatar.face) {
			case "m1": soundName = Singleton<Sounds>.I.UISE.m1_try; break;
			case "m2": soundName = Singleton<Sounds>.I.UISE.m2_try; break;
			case "m3": soundName = Singleton<Sounds>.I.UISE.m3_try; break;
			case "f1": soundName = Singleton<Sounds>.I.UISE.f1_try; break;
			case "f2": soundName = Singleton<Sounds>.I.UISE.f2_try; break;
			case "f3": soundName = Singleton<Sounds>.I.UISE.f3_try; break;
		}
		Singleton<Sounds>.I.PlayUISE(soundName);
	}

	/// <summary>
	/// Looked up on every access, so it reflects the latest m_CharacterModels, including entries
	/// replaced after a change.
	/// </summary>
	private CharaModel m_SelectedCharaModel
	{ get { return m_CharacterModels.GetCharaForId( SelectedCharacterID ); } }
	
	private EquipmentDetailModel equipmentDetailModel {
		get { return _equipmentDetailModelLocator.GetInstance<EquipmentDetailModel>(); }
	}

}
