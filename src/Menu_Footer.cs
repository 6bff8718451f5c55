/*
 * Footer bar with back and home buttons and a scrolling tips ticker. Awake maps each default
 * button name to its child object and finds the text and scroll locators. Callers then set button
 * actions and visibility, and SetOwner names the menu whose state gates presses. Open shows the
 * buttons by their stored flags and loads the tips list from the local cache. From then on, each
 * update with no tip running picks a random tip for TipsKey and scrolls it across until it has
 * passed. Close clears TipsKey, so the next opening uses the "Random" key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class Menu_Footer : EX2D_GUIController
{
    /// <summary>
    /// ボタンオブジェクト情報
    /// </summary>
    private class ButtonInfo
    {
        public GameObject gameobject = null;
        public System.Action<EX2D_Button> action = null;
        private bool show_flag = false;
        /// <summary>
        /// Setting the flag also activates or deactivates the button object, so gameobject must be
        /// found before isShow is set.
        /// </summary>
        public bool isShow
        {
            get { return show_flag; }
            set
            {
                gameobject.SetActive(value);
                show_flag = value;
            }
        }
    }

    /// <summary>
    /// フッターボタン名
    /// ※FooterのMenuプレハブを参照
    /// </summary>
    public enum BUTTON
    {
        BACK = 0,
        HOME,

        MAX_NUM,
    };

	/// <summary>
	/// Ordered to match BUTTON, which indexes it, and MAX_NUM gives the count.
	/// </summary>
	public static readonly string[] DEFAULT_BUTTON_NAME = new string[]
	{
		"ButtonBack", //BACK,
		"ButtonHome", //HOME,
	};

	private Dictionary<string, ButtonInfo> m_ButtonEvents = new Dictionary<string, ButtonInfo>();

    /// <summary>
    /// ボタン情報を初期化
    /// </summary>
    private void Awake()
    {
        var footerTranform = this.transform;
        foreach (var button_name in DEFAULT_BUTTON_NAME)
        {
            ButtonInfo info = new ButtonInfo();
            Transform footerButtonTransform = footerTranform.FindChild(button_name);
            if (footerButtonTransform != null)
            {
                info.gameobject = footerButtonTransform.gameObject;
            }
            // An entry is added even when no child of that name exists, leaving its gameobject
            // null.
            m_ButtonEvents.Add(button_name, info);
        }
        m_TextMesh = GetComponentInChildren<TextMesh>();
        m_TextMeshTrans = m_TextMesh.transform;
        m_TipsLocatorStart = footerTranform.FindChild("FooterBackground/LocatorStart");
        m_TipsLocatorEnd = footerTranform.FindChild("FooterBackground/LocatorEnd");
    }

    /// <summary>
    /// フッターメニューを開く
    /// </summary>
    public void Open()
    {
        Open("None");

        for (int i = 0; i < (int)BUTTON.MAX_NUM; ++i)
        {
            ButtonInfo info = m_ButtonEvents[DEFAULT_BUTTON_NAME[i]];
            info.gameobject.SetActive(info.isShow);
        }

        m_IsShowingTips = false;
        
        // ControllerEnabled is raised only once the cached tips list arrives.
        Singleton<LocalCacheManager>.I.Tips.get(delegate(TipsListModel tips)
        {
            m_TipsListModel = tips;
           
            ControllerEnabled = true;
        });

    }

    protected override void OnUpdateSub()
    {
        if (m_IsShowingTips)
        {
            return;
        }

        // With no key set, tips for the "Random" menu are used. If the key has none, tips tagged
        // "random" are tried, and with neither the ticker text is cleared and nothing scrolls.
        var key = TipsKey ?? "Random";
        if (m_TipsListModel != null && m_TipsListModel.tips != null)
        {
            var tips = m_TipsListModel.tips.Where((c) => c.menu == key);
            var list = tips.ToArray();
            if (list.Length == 0)
            {
                tips = m_TipsListModel.tips.Where((c) => c.menu == "random");
                list = tips.ToArray();
                if(list.Length == 0)
                {
                    m_TextMesh.text = string.Empty;
                    return;
                }
            }
            // Random.Range with ints excludes the upper bound, so with 4 matching tips the index
            // is 0 to 3.
            int count = UnityEngine.Random.Range(0, list.Length);
            this.ShowTips(tips.ToArray()[count].text);
        }
        
    }

    /// <summary>
    /// フッターメニューを閉じる.
    /// </summary>
    public void Close()
    {
        TipsKey = null;
        Close("None");
    }

    /// <summary>
    /// tipsを表示.
    /// </summary>
    private bool ShowTips(string tips)
    {
        if (m_IsShowingTips)
        {
            return false;
        }

        m_TextMesh.gameObject.SetActive(true);
        m_TextMesh.text = GameString.DecodeString(tips);

        StartCoroutine(ShowTipsImplement());

        return true;
    }

   private System.Collections.IEnumerator ShowTipsImplement()
     {
         m_IsShowingTips = true;
     float x_offset = 0;
     m_TextMeshTrans.SetX(m_TipsLocatorStart.position.x + x_offset);
     yield return null;
     // After a one-frame wait, the text moves left 60 units per second until its right edge no
     // longer extends past the end locator. Clearing m_IsShowingTips elsewhere ends the loop
     // early.
     while( m_TipsLocatorEnd.position.x < m_TextMesh.renderer.bounds.max.x)
     {
         x_offset -= 60f * Time.deltaTime;
         m_TextMeshTrans.SetX(m_TipsLocatorStart.position.x + x_offset);
         if( !m_IsShowingTips )
            break;

         yield return null;
     }
     // Hiding the text and clearing the flag lets the next update pick a new tip.
     m_TextMesh.gameObject.SetActive(false);
         m_IsShowingTips = false;
     }

    public override void OnButtonPressed(EX2D_Button iButton)
    {
        // Presses are ignored while the owner is moving or disabled. SetOwner must have run first
        // because m_Owner is read here.
        if (m_Owner.IsMoving() || !m_Owner.ControllerEnabled)
        {
            return;
        }

        if (!m_ButtonEvents.ContainsKey(iButton.name))
        {
            return;
        }

        ButtonInfo info = m_ButtonEvents[iButton.name];

        if (info.action == null)
        {
            return;
        }

		// チュートリアル
		if (Singleton<UITutorialManager>.I.IsMatchMenu(m_Owner.GetType(), string.Empty))
		{
			// Any press is ignored while the tutorial is on the owner menu.
			return;
		}

        // When the tutorial is on the footer itself, only the button it expects goes through, and
        // that press advances it.
        if (Singleton<UITutorialManager>.I.IsMatchMenu(this.GetType()))
        {
            if (!Singleton<UITutorialManager>.I.IsMatchButton(iButton.name))
            {
                return;
            }

            Singleton<UITutorialManager>.I.Next();
        }

        // SE再生
        Singleton<Sounds>.I.PlayUISE(Singleton<Sounds>.I.UISE.Cancel);

        info.action(iButton);

        // Buttons are locked after each handled press.
        IsButtonLocked = true;
    }

    public void SetOwner(EX2D_GUIController owner)
    {
        m_Owner = owner;
    }

    public void AddButtonEvent(BUTTON button, System.Action<EX2D_Button> action)
    {
        var button_name = DEFAULT_BUTTON_NAME[(int)button];
        var _info = m_ButtonEvents[button_name];
        if (_info == null)
        {
            return;
        }
        // Replaces any earlier action, so a button has at most one.
        _info.action = null; // 削除
        _info.action = action; // セット
    }

    public void SetButtonShow(BUTTON button, bool show)
    {
        var button_name = DEFAULT_BUTTON_NAME[(int)button];
        var _info = m_ButtonEvents[button_name];
        if (_info == null)
        {
            return;
        }
        // Goes through isShow, so the button object is activated or hidden at once, and Open
        // reapplies the same flag later.
        _info.isShow = show; // セット
    }

    /* ------------------------------------------------------------ */
    /*      tips関連                                                 */
    /* ------------------------------------------------------------ */

    private TipsListModel m_TipsListModel = null;
    private EX2D_GUIController m_Owner = null;
    private TextMesh m_TextMesh = null;
    private Transform m_TextMeshTrans = null;
    private Transform m_TipsLocatorStart = null;
    private Transform m_TipsLocatorEnd = null;
    /// <summary>
    /// True while a tip is scrolling, which stops OnUpdateSub from choosing another. Open resets it
    /// to false.
    /// </summary>
    [SerializeField]
    private bool m_IsShowingTips = false;

    public string TipsKey
    {
        get { return m_TipsKey; }
        set { m_TipsKey = value; }
    }

    private string m_TipsKey;
}
