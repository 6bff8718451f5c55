/*
 * Shows one element in a dialog: an equipment list item, the name and description of its first
 * skill, an explanation text and an optional halo. Awake first puts the dialog in its empty state.
 * SetElementData then fills each part in turn, handing the skill text to SetSkillData and the
 * explanation to SetLabel. The list item moves to the center anchor when there is no explanation
 * and to the left anchor otherwise. ButtonActive picks whether the OK or the close button view is
 * shown.
 */
using UnityEngine;

//! 進化する必要素材ダイアログ
public class ElementDataDialog : MonoBehaviour {
    [SerializeField]
    private PrefabLocator m_ListItemLocator;            //!< 装備リストアイテム

    [SerializeField]
    private TextMeshHelper m_Message;                   //!< 説明
    [SerializeField]
    private TextMesh m_SkillName;                       //!< スキル名
    [SerializeField]
    private TextMeshHelper m_SkillDescription;          //!< スキル詳細

    [SerializeField]
    private EX2D_Button m_ButtonClose;                  //!< 閉じる
    [SerializeField]
    private GameObject m_ButtonViewOk;                  //!< OK 表示
    [SerializeField]
    private GameObject m_ButtonViewClose;               //!< 閉じる 表示
    [SerializeField]
    private GameObject m_HaloObject;                    //!< 点滅エフェクト

    [SerializeField]
    private Transform m_ListItemLocatorLeft;            //!< リストアイテム位置 左
    [SerializeField]
    private Transform m_ListItemLocatorCenter;          //!< リストアイテム位置 中央

    //!< 初期化
    private void Awake() {
        ListItemLocator.DeactivateAllCaption();
        // An empty name selects the close view, so a fresh dialog shows close rather than OK.
        ButtonActive(string.Empty);
        m_Message.text = string.Empty;
        m_HaloObject.SetActive(false);
    }

    /**
     * @brief       エレメントデータの表示開始
     * @param       element エレメント
     * @param		text 説明文
	 * @param		isActiveHalo アクティブ状態の表示設定（光を出す？）
     */
    public void SetElementData(ElementModel element, string text = "", bool isActiveHalo = false )
    {
		// エレメントデータリスト部分
		ListItemLocator.gameObject.SetActive( null != element );
		if ( null != element )
		{
			ListItemLocator.SetElementData(element, true);
		}

		// Only the first skill is shown. A null element, a null skill list or an empty one all
		// fall through to the "none" text.
		if ( element != null && element.skills != null && element.skills.Count > 0 ) {
			SetSkillData( element.skills[ 0 ] );
		} else {
			SetSkillData( null );
		}

		// 説明文のセット
		SetLabel(text);
		// ヘイローの表示
		m_HaloObject.SetActive(isActiveHalo);
		// オフセットの修正
		if ( string.IsNullOrEmpty( text ) == true )
		{
			m_ListItemLocator.transform.localPosition = m_ListItemLocatorCenter.localPosition;
		}
		else
		{
			m_ListItemLocator.transform.localPosition = m_ListItemLocatorLeft.localPosition;
		}
    }

	// スキルデータの設定
	public void SetSkillData( SkillModel skill ) {
		string name = string.Empty;
		string description = string.Empty;
		if ( skill != null ) {
			name = GameString.DecodeString( skill.name );
			description = GameString.DecodeString( skill.description );
		} else {
			// With no skill the name shows the common "none" message and the description stays
			// empty.
			name = GameString.GetString( Message.Common_msg.NONE, -1 );
		}
		m_SkillName.text = name;
		m_SkillDescription.text = description;
	}

    /**
     * @brief       ボタンのアクティブ状態切り替え
     * @param       name "OK"か、それ以外はクローズ表示
     */
    public void ButtonActive(string name)
    {
        // The checks run in order (empty, then "CLOSE", then "OK") after ToUpper, so the match
        // ignores case. A name holding both words, such as "ok_close", shows close, and a name
        // matching neither leaves both views as they were.
        if (string.IsNullOrEmpty(name) == true)
        {
            m_ButtonViewOk.SetActive(false);
            m_ButtonViewClose.SetActive(true);
        }
        else if ( name.ToUpper().Contains( "CLOSE" ) == true )
        {
            m_ButtonViewOk.SetActive(false);
            m_ButtonViewClose.SetActive(true);
        }
        else if (name.ToUpper().Contains("OK") == true)
        {
            m_ButtonViewOk.SetActive(true);
            m_ButtonViewClose.SetActive(false);
        }

    }

    /**
     * @brief       説明欄のラベルの設定
     * @param       text 説明
     */
    public void SetLabel(string text)
    {
        m_Message.text = GameString.DecodeString(text);
    }

    // リストアイテム
    private ListItemEquipment ListItemLocator
    {
        get
        {
            // The instance is resolved through the locator on every access, not cached.
            return ( m_ListItemLocator.GetInstance<ListItemEquipment>() );
        }
    }
}
