/*
 * Runs the tutorial character creator. The player cycles gender, face and eye type with buttons,
 * sees a 3D preview that can be turned by dragging, and confirms to finish. A gender or face
 * change rebuilds the whole preview through UpdateHuman, which also plays a trial voice for that
 * gender and face pair. An eye change only adjusts the existing model. Every selector wraps around
 * at both ends. After YES on the confirmation the panel closes, the preview is destroyed and the
 * completion callback runs.
 */
using UnityEngine;

/// <summary>
/// 初期キャラ選択ダイアログ
/// </summary>
public class Menu_InitializeCharaSelect : EX2D_GUIController {
	
	// 顔パーツの出力用
	enum PARTS_TYPE {
		HEAD,
		BODY,
		
		MAX_NUM,
	}
	
	// モデルパスファイル
	public static readonly string[,] HEAD_PATH = new string[,] {
		{ "Model/Character/Head/h_m1_0000_01_0",
		"Model/Character/Head/h_m2_0000_01_0",
		"Model/Character/Head/h_m3_0000_01_0"},
		{ "Model/Character/Head/h_f1_0000_01_0",
		"Model/Character/Head/h_f2_0000_01_0",
		"Model/Character/Head/h_f3_0000_01_0"}
	};
	/// <summary>
	/// Body model per gender, indexed by GENDER. HEAD_PATH is indexed by gender and then by face
	/// type, so both tables must follow the enum orders.
	/// </summary>
	public static readonly string[] BODY_PATH = new string[]{
		"Model/Character/Body/b_m0_0000_01_0",
		"Model/Character/Body/b_f0_0000_01_0"
	};

    /// <summary>
    /// Eye types are counted 0 to 2 here; the model and GetEyeType receive them one-based.
    /// </summary>
    const int MAX_EYE_TYPE_NUM = 3;  // 目の種類   
	
    [SerializeField]
    private Transform m_Locator;
    [SerializeField]
    private CharacterGenerator m_CharacterGenerator;
    
    private UIPlayer m_Human;

    private GENDER m_Gender;    // 性別
    private FACE_TYPE m_FaceType;   // 顔種類
    private int m_EyeType;  // 目の種類
	
    private System.Action m_OnComplete;	// 完了時の処理
	
    [SerializeField]
    private UnityEngine.TextMesh m_GenderText;	//性別テキスト
    /// <summary>
    /// The message tables are indexed by enum or counter values, so their lengths must cover every
    /// valid value.
    /// </summary>
    Message.Common_msg[] GENDER_MESSAGE = new Message.Common_msg[] {
    	Message.Common_msg.MALE,
    	Message.Common_msg.FEMALE,
    };

	/// <summary>
	/// One animator controller per gender, picked by index in UpdateHuman.
	/// </summary>
	[SerializeField]
	RuntimeAnimatorController[] m_UIMotionController = new RuntimeAnimatorController[2];

    [SerializeField]
    private UnityEngine.TextMesh m_EyeText;  // 目の種類テキスト
    Message.Common_msg[] EYE_MESSAGE = new Message.Common_msg[] {
    	Message.Common_msg.EYE1,
    	Message.Common_msg.EYE2,
    	Message.Common_msg.EYE3,
    };

    [SerializeField]
    private UnityEngine.TextMesh m_FaceText; //顔種類テキスト
    Message.Common_msg[] FACE_MESSAGE = new Message.Common_msg[] {
    	Message.Common_msg.FACE1,
    	Message.Common_msg.FACE2,
    	Message.Common_msg.FACE3,
    };
	

    protected override void LoadAPIData() {
		// Texts and the preview are built from the current fields, which start at MAN, face A and
		// eye 0.
		m_GenderText.text = GameString.GetString(GENDER_MESSAGE[(int)m_Gender] );
		m_EyeText.text = GameString.GetString(EYE_MESSAGE[ m_EyeType ] );
		m_FaceText.text = GameString.GetString(FACE_MESSAGE[ (int)m_FaceType ] );

		UpdateHuman();
    }

	protected override bool OnTouchMoved(Vector3 inputPosition, Vector3 aDeltaPosition) {
        // Horizontal drag spins the preview's locator about the vertical axis, with the sign
        // inverted.
        m_Locator.Rotate(Vector3.up, aDeltaPosition.x * -1);
        return true;
    }
	
	
	public override void OnButtonPressed(EX2D_Button iButton) {
		var name = iButton.name;
		if (name == null)
			return;

		switch (name) {
			
			case "EyeNext":
				OnPushNextEye();
				break;
			
			case "EyePrev":
				OnPushPrevEye();
				break;
			
			case "FaceNext":
				OnPushNextFace();
				break;

			case "FacePrev":
				OnPushPrevFace();
				break;

            case "GenderPrev":
                OnPushPrevGender();
                break;

            case "GenderNext":
                OnPushNextGender();
                break;
			
			case "ButtonCharaOK":
				OnPushButtonOK();
				break;
		}
		
		// The base handler runs after every button press, whether or not it was recognised above.
		base.OnButtonPressed(iButton);
	}
    /// <summary>
    /// 性別変更ボタン終了コールバック
    /// </summary>
    void OnPushNextGender() {
        // Wraps past the last gender: WOMAN + 1 equals MAX_NUM and becomes MAN.
        m_Gender = m_Gender + 1;
        if (GENDER.MAX_NUM <= m_Gender) {
            m_Gender = GENDER.MAN;
        }

        UpdateGender();
    }

    /// <summary>
    /// 戻す
    /// </summary>
    void OnPushPrevGender() {
        m_Gender = m_Gender - 1;
        // Stepping below the first value wraps to WOMAN.
        if (m_Gender < 0) {
            m_Gender = GENDER.WOMAN;
        }

        UpdateGender();
    }
	
    /// <summary>
    /// 顔パーツ変更ボタン終了コールバック
    /// </summary>
    void OnPushNextFace() {
        m_FaceType++;
        // C + 1 reaches MAX_NUM and wraps to A; stepping back from A wraps to C.
        if (FACE_TYPE.MAX_NUM <= m_FaceType) {
            m_FaceType = FACE_TYPE.A;
        }

        UpdateFace();
    }

    /// <summary>
    /// 戻す
    /// </summary>
    void OnPushPrevFace() {
        m_FaceType--;
        if (m_FaceType < 0) {
            m_FaceType = FACE_TYPE.C;
        }

        UpdateFace();
    }
	
	
    /// <summary>
    /// 目パーツ変更ボタン終了コールバック
    /// </summary>
    void OnPushNextEye() {
        m_EyeType++;
        // The counter wraps from 2 to 0 going forward and from 0 to 2 going back.
        if (MAX_EYE_TYPE_NUM <= m_EyeType) {
            m_EyeType = 0;
        }

        UpdateEye();
    }

    /// <summary>
    /// 戻す
    /// </summary>
    void OnPushPrevEye() {
        m_EyeType--;
        if (m_EyeType < 0) {
            m_EyeType = MAX_EYE_TYPE_NUM - 1;
        }

        UpdateEye();
    }
	
    /// <summary>
    /// 性別テキスト更新
    /// </summary>
    void UpdateGender() {
		m_GenderText.text = GameString.GetString(GENDER_MESSAGE[(int)m_Gender] );
        UpdateHuman();
    }

    /// <summary>
    /// 目パーツテキスト更新
    /// </summary>
    void UpdateEye() {
        // An eye change only adjusts the existing model; it neither rebuilds the model nor plays a
        // voice.
        m_Human.SetEyeType(m_Gender == GENDER.MAN, m_EyeType + 1);
		
		m_EyeText.text = GameString.GetString(EYE_MESSAGE[ m_EyeType ] );
    }

    void UpdateFace() {
        UpdateHuman();
		
		m_FaceText.text = GameString.GetString(FACE_MESSAGE[ (int)m_FaceType ] );
    }

    /// <summary>
    /// Humanの更新（見た目変更に利用）
    /// </summary>
    void UpdateHuman() {
        // Any previous preview is destroyed first, so at most one exists under the locator.
        if (m_Human != null) {
            UnityEngine.Object.Destroy(m_Human.gameObject);
            m_Human = null;
        }
        
        // If the prefab yields no GameObject or no UIPlayer, the method returns and leaves no
        // preview.
        GameObject obj = Instantiate(Resources.Load(CharacterGenerator.UIPlayerPrefabPath) ) as GameObject;
        
        if( obj == null ){
        	return;
        }
        
        m_Human = obj.GetComponent<UIPlayer>();
        if( m_Human == null ){
        	return;
        }
        Object body = Resources.Load(BODY_PATH[ (int)m_Gender ]);
        // For example, a woman with face A loads the head at HEAD_PATH[1, 0].
        Object head = Resources.Load( HEAD_PATH[(int)m_Gender, (int)m_FaceType ]);
        // モデル生成
        m_Human.Init(body, head, null, WeaponParameter.TYPE.GLOVE, LayerMaskDef.GUIModel );
        // モーションをセットする
        m_Human.SetMotion( m_UIMotionController[ (int)m_Gender ] );
        // The current eye choice is applied one-based to the freshly built model.
        m_Human.SetEyeType(m_Gender == GENDER.MAN, m_EyeType + 1);
        m_Human.transform.parent = m_Locator;
        // Parenting to the locator and resetting local values makes the model take on the
        // locator's current drag rotation.
        m_Human.transform.ClearLocal();

		PlayTrialVoice();
    }

	/// <summary>
	///  ボイス再生
	/// </summary>
	void PlayTrialVoice() {

		// The m1 voice is the default, and the switch picks the voice matching the code from
		// GetFaceType. For example, WOMAN with face B gives f2.
		string se = Sounds.I.UISE.m1_try;
		var faceType = GetFaceType();
		
		if (faceType != null) {
			switch (faceType) {
				case "m1":
					se = Sounds.I.UISE.m1_try;
					break;
				case "m2":
					se = Sounds.I.UISE.m2_try;
					break;
				case "m3":
					se = Sounds.I.UISE.m3_try;
					break;
				case "f1":
					se = Sounds.I.UISE.f1_try;
					break;
				case "f2":
					se = Sounds.I.UISE.f2_try;
					break;
				case "f3":
					se = Sounds.I.UISE.f3_try;
					break;
			}
		}

		Sounds.I.PlayUISE(se);
	}

	void OnPushButtonOK() {
		var message = GameString.GetString(Message.Common_msg.INIT_CHAR_SELECT);
		
		ControllerEnabled = false;

        Dialog.Open("None", message,
		            EX2D_DialogType.YESNO,
		            (buttonType) =>{
						ControllerEnabled = true;
		                if (buttonType == EX2D_DialogButtonType.YES) {
		                    ClosePanel();

			                // The preview is removed before the completion callback runs.
			                if (m_Human != null) {
			                    UnityEngine.Object.Destroy(m_Human.gameObject);
			                }

							Native.TrackPageView( Native.PAGE_TUT, "SelectChara" );
							
		                    m_OnComplete();
		                }
		            }
		);
	}

    public string GetFaceType() {
		// The code is m or f for the gender plus the one-based face number; MAN with face C gives
		// m3.
		string facetype = "m";
		if(m_Gender == GENDER.WOMAN){
			facetype = "f";
		}
		facetype += ((int)m_FaceType + 1 ).ToString();
		return facetype;
	}

    public string GetEyeType() {
        return (m_EyeType + 1).ToString();
    }

    public System.Action OnComplete {
        set { m_OnComplete = value; }
    }

    /// <summary>
    /// MAX_NUM only marks the count for the wrap checks and is not a selectable gender.
    /// </summary>
    enum GENDER {
        MAN,
        WOMAN,

        MAX_NUM,
    }
    enum FACE_TYPE {
        A,
        B,
        C,

        MAX_NUM,
	}
}
