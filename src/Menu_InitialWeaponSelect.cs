/*
 * Presents a tutorial dialog where the player picks one starting weapon from a rotating 3D ring.
 * LoadAPIData builds one model for each entry of the static definition table, wraps it in a
 * locator and adds it to the ring. It also keeps a parallel WeaponInfo list so ring indices map to
 * definitions. OnLoadedData then positions the ring, hooks index changes to refresh texts and
 * images, and shows the ring. Touch drags and the Next/Prev buttons turn the ring; OK asks for
 * confirmation, then closes the panel and runs the OnComplete callback. OnClosed destroys the
 * ring's models.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 初期武器選択ダイアログ
/// </summary>
public class Menu_InitialWeaponSelect : EX2D_GUIController {

	#region 定義
	/// <summary>
	/// Static description of one selectable weapon: its model resource name, the message keys for
	/// its texts, an attack value, and the local position, rotation and uniform scale applied to
	/// its model.
	/// </summary>
	public class WeaponInfo {
		public WeaponParameter.TYPE type;
		public string model_name;
		public Message.Common_msg type_name_key;
		public Message.Common_msg name_key;
		public int attack;
		public Message.Common_msg desc_key;
		public Vector3 position;
		public Vector3 eulerRotation;
		public float scale;

		public WeaponInfo(
			WeaponParameter.TYPE type,
			string modelname,
			Message.Common_msg type_name_key,
			Message.Common_msg name_key,
			int atk,
			Message.Common_msg desc,
			Vector3 position,
			Vector3 eulerRotation,
			float scale
			){
			this.type = type;
			this.model_name = modelname;
			this.type_name_key = type_name_key;
			this.name_key = name_key;
			this.attack = atk;
			this.desc_key = desc;
			this.position = position;
			this.eulerRotation = eulerRotation;
			this.scale = scale;
		}
	}

	/// <summary>
	/// Definition order is ring order. LoadAPIData reads the first INITIAL_WEAPON_NUM entries, so
	/// this list must hold at least that many.
	/// </summary>
	public static List<WeaponInfo> weaponInfoDefinitions = new List<WeaponInfo>{
		new WeaponInfo(
			WeaponParameter.TYPE.BLADE,
			"w_b_1001_01",
			Message.Common_msg.INIT_WEAPON_BLADE,
			Message.Common_msg.INIT_WEAPON_BLADE_NAME,
			266,
			Message.Common_msg.INIT_WEAPON_DESC_BLADE,
			new Vector3(70f, -88.115f, 113.17f),
			new Vector3(301f, 248.85f, 328.71f),
			200f
		),
		new WeaponInfo(
			WeaponParameter.TYPE.LANCE,
			"w_l_1003_01",
			Message.Common_msg.INIT_WEAPON_LANCE,
			Message.Common_msg.INIT_WEAPON_LANCE_NAME,
			133,
			Message.Common_msg.INIT_WEAPON_DESC_LANCE,
			new Vector3(50.31f, -80, -22.67f),
			new Vector3(298f, 270f, 133.61f),
			200f
		),
		new WeaponInfo(
			WeaponParameter.TYPE.HAMMER,
			"w_h_1002_01",
			Message.Common_msg.INIT_WEAPON_HUMMER,
			Message.Common_msg.INIT_WEAPON_HUMMER_NAME,
			319,
			Message.Common_msg.INIT_WEAPON_DESC_HAMMER,
			new Vector3(3.97f, -18.77f, -12.5f),
			new Vector3(304f, 270, 158.11f),
			200f
		)
	};

	#endregion

	/// <summary>
	/// 初期武器数
	/// </summary>
	public const int INITIAL_WEAPON_NUM = 3;

	#region SerializeField

	[SerializeField]
	private EX2D_Ring m_ScrollRing;

	#endregion
	/// <summary>
	/// Index into m_currentWeaponInfos, kept in step with the ring page by ChangedIndex.
	/// </summary>
	private int m_SelectedWeaponNo;	// 選択された初期武器番号
	private System.Action m_OnComplete;	// 完了時の処理
	
	// 現在選択されている武器情報
	private List<WeaponInfo> m_currentWeaponInfos = new List<WeaponInfo>();
	
	[SerializeField]
	private UnityEngine.TextMesh m_WeaponNametext;
	[SerializeField]
	private UnityEngine.TextMesh m_WeaponTypeNametext;
	[SerializeField]
	private UnityEngine.TextMesh m_WeaponDesctext;
	
	[SerializeField] PrefabLocator _iconWeaponTypeLocator;
	
   	// 説明武器画像
    [System.Serializable]
    public class DescriptionImage{
       public WeaponParameter.TYPE weaponType;
       public GameObject imageSprite;
    }
	
	[SerializeField]
	DescriptionImage[] m_DescriptionImages;
	
	[SerializeField]
	private MaskControll m_MaskControll;
	
    protected override void LoadAPIData() {
		///普通にアタッチするとなぜか効かないのでスクリプト上でパラメーターを設定する
		m_ConnectCount++;
		m_MaskControll.FadeOut();
		m_ScrollRing.Reset();
		m_ScrollRing.UpdateChildRotation = true;
        m_ScrollRing.IsBillboard = true;
        
        // The ring stays hidden while it is filled; OnLoadedData shows it.
        m_ScrollRing.gameObject.SetActive(false);
        
        // リスト初期化
        m_currentWeaponInfos.Clear();
        
        string path = "Model/Weapon/";
        
        List<LoadCommand> commandList = new List<LoadCommand>();
		//武器の生成
        for(int i = 0; i < INITIAL_WEAPON_NUM; ++i){
        	WeaponInfo info = weaponInfoDefinitions[i];
		    Object objRes = Resources.Load(path + weaponInfoDefinitions[i].model_name);
		    GameObject weaponObj = Instantiate(objRes) as GameObject;
		    // A weapon whose instance is not a GameObject is skipped in both the ring and
		    // m_currentWeaponInfos, which keeps their indices aligned.
		    if(weaponObj != null){
		        weaponObj.SetLayer(LayerMaskDef.GUIModel);
		        // Each model sits under its own reset locator, so the offsets from the table apply
		        // relative to the locator that the ring moves.
		        var parent = new GameObject();
		        parent.name = "Locator";
		        var parentTransform = parent.transform;
		        parentTransform.ClearLocal();
		        
		        var objTransform = weaponObj.transform;
		        objTransform.parent = parentTransform;
		        objTransform.localPosition = info.position;
				objTransform.localRotation = Quaternion.Euler(info.eulerRotation);
				objTransform.localScale = info.scale * Vector3.one;
				
		        m_ScrollRing.Add(parentTransform);
		        m_currentWeaponInfos.Add(info);
		    }
        }

        // Fills the texts for the current selection index, which needs at least one weapon to have
        // loaded.
        UpdateText();

        m_LoadSuccessCount++;
    }

	public override void OnClosed() {
		// Destroys each locator that loading added to the ring, together with the model under it.
		for( int i = 0; i < m_ScrollRing.Transforms.Count; i++ )
		{
			Destroy( m_ScrollRing.Transforms[ i ].gameObject );
		}
		
		m_currentWeaponInfos.Clear();
        base.OnClosed();
    }

    protected override void OnLoadedData() {
        m_ScrollRing.SetRotatePosition();
        m_ScrollRing.ChangedCallback = ChangedIndex;
        m_ScrollRing.gameObject.SetActive(true);

        base.OnLoadedData();
    }
	
	private void ChangedIndex(int pageIndex) {
		// Texts are refreshed only when the page actually changes.
		if(pageIndex != m_SelectedWeaponNo){
	        m_SelectedWeaponNo = pageIndex;
	
	        UpdateText();
		}
	}

	public override void OnButtonPressed(EX2D_Button iButton) {
		var name = iButton.name;
		if (name == null)
			return;

		switch (name) {
			
			case "ButtonOK":
				OnPushedOK();
				break;
			
			case "ButtonNext":
				m_ScrollRing.Next();
				break;

			case "ButtonPrev":
				m_ScrollRing.Prev();
				break;
		}
	}

	void OnPushedOK() {
		// Builds the confirmation text by inserting the localised name of the selected weapon into
		// the SELECT_INIT_WEAPON format string.
		var message = string.Format(GameString.GetString(Message.Common_msg.SELECT_INIT_WEAPON), GameString.GetString(m_currentWeaponInfos[m_SelectedWeaponNo].name_key));
		
		// Controller input is disabled while the confirmation is open and re-enabled on any
		// answer.
		ControllerEnabled = false;
		Dialog.Open("None", message,
		            EX2D_DialogType.YESNO,
		            (buttonType) =>{
						ControllerEnabled = true;
		                if (buttonType == EX2D_DialogButtonType.YES) {
							// On YES the mask fades in, the panel closes and the completion
							// callback runs, in that order; the page view is tracked last.
							m_MaskControll.FadeIn();
		                    ClosePanel();
							OnComplete();
							Native.TrackPageView( Native.PAGE_TUT, "SelectEquipment" );
		                }
		            }
		);
	}

    protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition) {
        // The horizontal drag distance turns the ring, and returning true marks the move as
        // handled.
        m_ScrollRing.Drag(deltaPosition.x);

        return true;
    }

    protected override bool OnTouchEnded(Vector3 inputPosition) {
        m_ScrollRing.Release();

        return base.OnTouchEnded(inputPosition);
    }

    // 各テキスト項目を更新
    void UpdateText() {
    	
	    // Indexes the list directly, so SelectedWeaponNo must stay within the weapons that loaded.
	    WeaponInfo info = m_currentWeaponInfos[m_SelectedWeaponNo];
    	
        m_WeaponNametext.text = GameString.GetString(info.name_key);
        m_WeaponTypeNametext.text = GameString.GetString(info.type_name_key);
        
        m_WeaponDesctext.text = GameString.GetString(info.desc_key);
        
        m_IconWeaponType.SetWeaponIconIndex(info.type);
        
		// Shows only the description image whose weapon type matches the selection and hides all
		// the others.
		foreach(var sprite in m_DescriptionImages){
			bool active = sprite.weaponType == info.type;
			sprite.imageSprite.SetActive(active);
		}
	}

    /// <summary>
    /// Setting this property neither moves the ring nor refreshes the texts.
    /// </summary>
    public int SelectedWeaponNo {
        get { return m_SelectedWeaponNo; }
        set { m_SelectedWeaponNo = value; }
    }

    public System.Action OnComplete {
        get { return m_OnComplete; }
        set { m_OnComplete = value; }
    }
	
    /// <summary>
    /// Resolves the weapon type icon through its prefab locator on every access.
    /// </summary>
    IconWeaponType m_IconWeaponType {
        get { return _iconWeaponTypeLocator.GetInstance<IconWeaponType>(); }
    }
}
