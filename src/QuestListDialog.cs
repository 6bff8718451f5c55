/*
 * Runs a talk dialog that shows a heading, a body label, wrapped speech text, a character face and
 * optional event-info and sub-quest buttons. SetData fills all of these in one call. Awake clears
 * the labels, subscribes to the scroll view's transform changes and wires both buttons; the
 * subscribed handler resizes the background borders around the scroll view and moves it under the
 * face background. Update refreshes the clipper only on frames where the scroll view's position or
 * size changed. SetEventInfoButton stores the news id that the event button's press handler reads
 * later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
///対象物へ話しかけたときのダイアログクラス.
/// </summary>
public class QuestListDialog : MonoBehaviour
{
	/// <summary>
	/// Both thickness values are added twice, once per side, to the scroll view size when the
	/// background borders are resized.
	/// </summary>
	private const float BG_FRAME_TICKNESS_X = 6f;	// 上下背景の額縁サイズ.
	private const float BG_FRAME_TICKNESS_Y = 5.5f;	// 左右背景の額縁サイズ.

	/// <summary>
	/// Both start as zero vectors, so the first Update refreshes the clipper unless the scroll view
	/// sits at the origin with zero size.
	/// </summary>
	private Vector2 beforeSize;		// 前回との差分判定用.
	private Vector3 beforePosition;	// 前回との差分判定用.
	/// <summary>
	/// Stored by SetPressedActionSubQuestButton and run by OnPressSubQuestButton; when it is null
	/// the button is hidden.
	/// </summary>
	private System.Action OnPressSubQuestButtonAction;
	/// <summary>
	/// Read when the event button is pressed: zero or below opens the news view without an id.
	/// </summary>
	private int m_NewsId;

	/// <summary>
	/// 窓枠の背景スプライト.
	/// </summary>
    private exSpriteBorder m_BodyBorder;
    /// <summary>
    /// Looked up lazily on m_LabelBodyBg and cached; stays null if that component is absent, which
    /// SetData checks.
    /// </summary>
    private exSpriteBorder BodyBorder
    {
        get
        {
            if (m_BodyBorder == null)
                m_BodyBorder = m_LabelBodyBg.GetComponent<exSpriteBorder>();

            return m_BodyBorder;
        }
    }

    [SerializeField]
    private TextMesh m_LabelHead = null;

    [SerializeField]
    private GameObject m_LabelHeadBg = null;

    [SerializeField]
    private GameObject m_LabelHeadEvent = null;

    [SerializeField]
    private TextMesh m_LabelBody = null;

    [SerializeField]
    private GameObject m_LabelBodyBg = null;

    
    [SerializeField]
    private SpeechText m_SpeechDescription = null;

    
    private static readonly string HEAD_CMND = "@";
    private static readonly string HEAD_EVENT = "EVENT";
    /// <summary>
    /// A heading wrapped in "@" is a command rather than display text; this value is the command
    /// form that turns on the event heading.
    /// </summary>
    public static readonly string HEAD_CM_EVENT = HEAD_CMND + HEAD_EVENT + HEAD_CMND;

    [SerializeField] private UICharaFace m_CharaFace;


	[SerializeField]
	private Transform m_SelectQuestItemLocator;

    [SerializeField]
    private EX2D_ScrollView_Helper m_QuestListScrollViewHelper;

    [SerializeField]
    private exSpriteBorder[] m_BgBorders;

    [SerializeField]
    private Transform m_bgCenter;

    [SerializeField]
    private exSpriteBorder m_CharaFaceBg;

   
	/// <summary>
	/// Eventボタン.
	/// </summary>
	[SerializeField]
    private PrefabLocator m_EventInfoButtonLocator;
    public EventInfoButton EventInfoButton { get { return m_EventInfoButtonLocator.GetInstance<EventInfoButton>(); } }

    [SerializeField]
    private PositionOrientationHandler m_EventInfoLocatorPosition;
    public PositionOrientationHandler EventInfoLocatorPosition
    {
        get { return m_EventInfoLocatorPosition; }
    }

    [SerializeField]
    private PrefabLocator m_SubQuestButtonLocator;
    /// <summary>
    /// Null when no locator is assigned; every caller checks for that before use.
    /// </summary>
    private EX2D_Button SubQuestBtn { get { return m_SubQuestButtonLocator ? m_SubQuestButtonLocator.GetInstance<EX2D_Button>() : null; } }

    private ToggleTransformTweener m_SubQuestTweener;
    private ToggleTransformTweener SubQuestTweener
    {
        get
        {
            if (m_SubQuestTweener != null)
            {
                return m_SubQuestTweener;
            }

            // Only a non-null result stays cached, so a missing tweener is looked up again on each
            // access.
            m_SubQuestTweener = m_SubQuestButtonLocator ? m_SubQuestButtonLocator.GetComponent<ToggleTransformTweener>() : null;
            return m_SubQuestTweener;
        }
    }

    
    /// <summary>
    /// 追加差し込みのための置き場所のgetter.
    /// </summary>
    public Transform SelectQuestItemLocator { get { return m_SelectQuestItemLocator; } }

    public EX2D_ScrollView_Helper QuestListScrollViewHelper { get { return m_QuestListScrollViewHelper; } }


    /// <summary>
    /// 初期化.
    /// </summary>
    private void Awake()
	{
		// ラベルをクリアしておく.
		m_LabelHead.text = string.Empty;
		m_SpeechDescription.Clear();
        // From here on, every transform change of the scroll view re-runs the background layout.
        m_QuestListScrollViewHelper.ScrollView.ScrollViewTransformModified += OnScrollViewTransformModified;

        EventInfoButton.SetPressedDelegate(delegate() {
            // The news view opens only while it is closed, so presses made while it is open do
            // nothing.
            if (GUIManager.GetMenu<Menu_WebView>().CurrentState == EX2D_GUIController.State.Closed)
            {
                if (m_NewsId <= 0)
                {
                    GUIManager.GetMenu<Menu_WebView>().OpenAsNews();
                }
                else
                {
                    GUIManager.GetMenu<Menu_WebView>().OpenAsNews(m_NewsId);
                }
            }
        });

        if (SubQuestBtn != null)
        {
            // The handler goes through OnPressSubQuestButton instead of capturing an action, so
            // later calls to SetPressedActionSubQuestButton take effect without registering again.
            SubQuestBtn.SetOnPressedDelegate(delegate (EX2D_Button btn)
            {
                OnPressSubQuestButton();
            });
        }

        if (SubQuestTweener != null)
        {
            SubQuestTweener.Init();
        }
    }



	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
	{
	}


	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	private void Update()
	{
		// スクロールビュー周りのサイズを、ダイアログサイズに合うよう調整
        if (m_QuestListScrollViewHelper.transform.position == beforePosition &&
            m_QuestListScrollViewHelper.ScrollView.ScrollViewSize == beforeSize)
		{
			return;
		}

        // クリッパーの更新.
        m_QuestListScrollViewHelper.UpdateClipper(false);

		beforePosition = m_QuestListScrollViewHelper.transform.position;
		beforeSize = m_QuestListScrollViewHelper.ScrollView.ScrollViewSize;

		return;
	}


	/// <summary>
	/// 本文・説明文を設定.
	/// </summary>
    /// <param name="head">見出し.</param>
    /// <param name="body">本文.</param>
    /// <param name="msg">説明文.</param>
    /// <param name="faceNum">顔ID.</param>
    /// <param name="onPressSub">サブクエストボタン押下時の処理.</param>
    public void SetData(string head, string body, string msg, int faceNum, Action onPressSub = null)
	{
        bool h = !string.IsNullOrEmpty(head);
        // Example: "@EVENT@" loses every "@" and becomes "EVENT", so the background and event
        // heading show with empty text; "@X@" or a lone "@" shows the background only.
        if ( !string.IsNullOrEmpty(head) && head.StartsWith(HEAD_CMND) && head.EndsWith(HEAD_CMND))
        {
            this.m_LabelHead.text = string.Empty;
            this.m_LabelHeadBg.SetActive(true);
            string tmp = head.Replace(HEAD_CMND, string.Empty);
            this.m_LabelHeadEvent.SetActive(tmp.Equals(HEAD_EVENT));
        }
        else
        {
            // A plain heading is shown as text, and its background appears only when the heading
            // is non-empty.
            this.m_LabelHead.text = h ? head : string.Empty;
            this.m_LabelHeadBg.SetActive(h);
            this.m_LabelHeadEvent.SetActive(false);
        }

        bool b = !string.IsNullOrEmpty(body);
        this.m_LabelBody.text = body;
        this.m_LabelBodyBg.SetActive(b);

        if (b)
        {
            float minWidth = 350f;
            // Width grows 24 per character beyond ten: a body of up to 10 characters gives 350, 19
            // gives 566, and 20 gives 590, which is then capped to 580.
            float w = minWidth + Mathf.Max(body.Length - 10, 0) * 24f;

            if (BodyBorder != null)
            {
                BodyBorder.width = Mathf.Min(580, w);
                BodyBorder.Commit();
            }
        }
        
        SetSpeechText(msg);

        if (m_CharaFace != null)
        {
        	// 顔は一度非表示にしておく.			
        	m_CharaFace.FaceIconTrans.gameObject.SetActive(false);

        	int faceId = faceNum;
			
        	// questIdが未設定(-1)の場合は、今回のイベント対象キャラにする.
			if (faceId == -1)
			{
				// -1 falls back to the face id in the local cache, converted to a quest character
				// id; if that also yields -1 the face stays hidden.
				faceId = (int)UICharaFace.ConvertToQuestCharacterId((UICharaFace.FACE_TYPE)LocalCacheManager.I.FaceId);
			}

        	// 有効なクエストIDが設定されたら、画面へ.
			m_CharaFace.gameObject.SetActive(faceId != -1);
			// The icon object, hidden just before, is shown only when SetIcon invokes this
			// callback.
			m_CharaFace.SetIcon(faceId, () => { m_CharaFace.FaceIconTrans.gameObject.SetActive(true); });
        }

        // Because onPressSub defaults to null, a plain SetData call hides the sub-quest button.
        SetPressedActionSubQuestButton(onPressSub);
    }

    /// <summary>
    /// サブクエスト解除ボタンに押下時の処理を設定.
    /// </summary>
    public void SetPressedActionSubQuestButton(Action onPressSub)
    {
        if (SubQuestBtn == null)
        {
            return;
        }

        // When the button is missing, the action is not stored either.
        OnPressSubQuestButtonAction = onPressSub;
        SubQuestBtn.gameObject.SetActive(onPressSub != null);
    }


    /// <summary>
    /// ダイアログ表示開始.
    /// </summary>
    public void Open(System.Action callback)
	{
        // 起動.
        this.gameObject.SetActive(true);

        if (callback != null)
        {
            callback();
        }
    }

    private void OnScrollViewTransformModified(EX2D_ScrollView scrollView)
    {
        foreach (exSpriteBorder b in m_BgBorders)
        {
            // The scroll size is divided by the border scale, but the frame is not; e.g. width 300
            // with scale 1 gives 312, and height 200 gives 211.
            b.width = (scrollView.ScrollViewSize.x / b.scale.x) + BG_FRAME_TICKNESS_X * 2f;
            b.height = (scrollView.ScrollViewSize.y / b.scale.y) + BG_FRAME_TICKNESS_Y * 2f;
            b.Commit();
        }

        // World-space height of the face background, combining its height, sprite scale and
        // transform scale.
        float bgHeight = m_CharaFaceBg.height * m_CharaFaceBg.scale.y * m_CharaFaceBg.transform.lossyScale.y;
        // Example: face background centered at 100 with world height 40 and scroll height 200
        // gives 100 - 20 - 100 = -20.
        float y = m_CharaFaceBg.transform.position.y - (bgHeight / 2f) - scrollView.ScrollViewSize.y / 2f;
        Vector3 newPosition = scrollView.transform.position.MergeY(y);

        scrollView.transform.position = newPosition;
        // The center background is moved to the same position as the scroll view.
        m_bgCenter.position = newPosition;

        // After the move, the clipper and the content size are recalculated for the new placement.
        scrollView.Helper.UpdateClipper(false);
        scrollView.Helper.UpdateScrollContentSize(0f, 0f);
    }

    public void SetSpeechText(string msg)
    {
        m_SpeechDescription.Clear();
        TextWordWrapper wrapper = m_SpeechDescription.GetComponent<TextWordWrapper>();
        // The message is decoded first and then wrapped by the TextWordWrapper on the speech
        // object.
        msg = wrapper.WrapText(GameString.DecodeString(msg));
        m_SpeechDescription.SetText(msg, null);
    }


    public void SetEventInfoButton(bool enable, int id = 0, string path="", int texVer = 0)
    {
        // An id of zero or below forces the button off, whatever enable says.
        if (id <= 0)
        {
            enable = false;
        }

        m_EventInfoButtonLocator.gameObject.SetActive(enable);
        // The texture data and news id are stored even when the button is disabled.
        EventInfoButton.SetTextureData(path, texVer);
        m_NewsId = id;

        if (!enable)
        {
            return;
        }

        EventInfoButton.SetEnableButton(true);
    }

    public void SetCharacterFilenameTable(List<UICharaFaceParam.QuestCharacterName> list)
    {
        m_CharaFace.SetCharacterFilenameTable(list);
    }

    public void SetCharaTextureHolder(ResourceHolder holder)
    {
        m_CharaFace.TextureHolder = holder;
    }

    private void OnPressSubQuestButton()
    {
        if (OnPressSubQuestButtonAction != null)
        {
            OnPressSubQuestButtonAction();
        }
    }


    public void SetActiveSubQuestButton(bool active)
    {
        if (SubQuestBtn == null)
        {
        	return;
        }
        
        SubQuestBtn.gameObject.SetActive(active);
    }

    public void PlaySubQuestTweener(bool accept, bool force = false)
    {
        if (SubQuestTweener != null)
        {
            // These two state names select the tweener's target state; force only decides between
            // Set and PlayTween.
            string state = accept ? "Accept" : "List";

            if (force)
            {
                SubQuestTweener.Set(state);
            }
            else
            {
                SubQuestTweener.PlayTween(state);
            }
        }
    }

    private void OnDrawGizmos()
    {
        // Only runs in the editor outside play mode, where Awake has not subscribed the handler.
        if (Application.isPlaying)
        {
            return;
        }

        // 普段はPlayするまで起きないので、とりあえずいじりやすいようにしておく
        m_QuestListScrollViewHelper.ScrollView.ScrollViewTransformModified -= OnScrollViewTransformModified;
        m_QuestListScrollViewHelper.ScrollView.ScrollViewTransformModified += OnScrollViewTransformModified;
        OnScrollViewTransformModified(QuestListScrollViewHelper.ScrollView);
    }

}
