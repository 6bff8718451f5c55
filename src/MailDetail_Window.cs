using System;
using UnityEngine;

/// <summary>
/// プレゼント受け取り時のアクション
/// </summary>
public class MailDetail_Window : MonoBehaviour {
	
	[SerializeField]
	private EX2D_Button m_MailCloseButton		// 閉じる
	;
	/// <summary>
	/// Defends the close button.
	/// </summary>
	/// <value>The m_ mail close button.</value>
	public EX2D_Button MailCloseButton {
		get {
			return m_MailCloseButton;
		}
		set {
			m_MailCloseButton = value;
		}
	}
	[SerializeField]
	private EX2D_Button m_MailDeleteButton		// 削除
	;
	/// <summary>
	/// Defends the delete button.
	/// </summary>
	/// <value>The m_ mail delete button.</value>
	public EX2D_Button MailDeleteButton {
		get {
			return m_MailDeleteButton;
		}
		set {
			m_MailDeleteButton = value;
		}
	}
	[SerializeField]
	private EX2D_Button m_MailGuardButton		// 削除不可
	;
	/// <summary>
	/// Defends the G Uard button.
	/// </summary>
	/// <value>The m_ mail G uard button.</value>
	public EX2D_Button MailGUardButton {
		get {
			return m_MailGuardButton;
		}
		set {
			m_MailGuardButton = value;
		}
	}
	[SerializeField]
	private EX2D_Button m_MailUnguardButton	// 削除可能
	;
	/// <summary>
	/// Defends the unguard button.
	/// </summary>
	/// <value>The mail unguard button.</value>
	public EX2D_Button MailUnguardButton {
		get {
			return m_MailUnguardButton;
		}
		set {
			m_MailUnguardButton = value;
		}
	}
	[SerializeField]
	private GameObject m_MailGuardIcon 		// 削除不可アイコン
	;
	/// <summary>
	/// Defends the G uard icon.
	/// </summary>
	/// <value>The m_ mail G uard icon.</value>
	public GameObject MailGuardIcon {
		get {
			return m_MailGuardIcon;
		}
		set {
			m_MailGuardIcon = value;
		}
	}
	[SerializeField]
	private TextMesh m_TitleText;				// タイトル
	/// <summary>
	/// Defends the title text.
	/// </summary>
	/// <value>The m_ title text.</value>
	public TextMesh TitleText {
		get {
			return m_TitleText;
		}
		set {
			m_TitleText = value;
		}
	}
	[SerializeField]
	private TextMesh m_BodyText;				// 詳細
	/// <summary>
	/// Defends the body text.
	/// </summary>
	/// <value>The m_ body text.</value>
	public TextMesh BodyText {
		get {
			return m_BodyText;
		}
		set {
			m_BodyText = value;
		}
	}
	[SerializeField]
	private exSpriteBorder m_BlackMask;		// 黒背景
	[SerializeField]
	private exSprite m_SenderIcon;		// 送り主アイコン
	/// <summary>
	/// Defends the sender icon.
	/// </summary>
	/// <value>The m_ sender icon.</value>
	public exSprite SenderIcon {
		get {
			return m_SenderIcon;
		}
		set {
			m_SenderIcon = value;
		}
	}

	MailDetailWindowProtectionModifiedDelegate m_OnProtectionModified;
	
	#region API
    /// <summary>
    /// 詳細タブ展開
    /// </summary>
	public void Show(string title, string body, bool is_archive, int userId, MailDetailWindowProtectionModifiedDelegate onProtectionModified = null)
	{
		// The delegate is cleared first so ChangeArchive below does not report the initial state
		// as a user change.
		m_OnProtectionModified = null;
		
		ChangeArchive(is_archive);

		m_OnProtectionModified = onProtectionModified;

		//送り主のアイコンを表示.
		SenderIcon.SetSprite(SenderIcon.atlas, SenderIcon.atlas.GetIndexByName(((userId != 0) ? "icon_mail_050" : "icon_mail_040")), false );
		SenderIcon.Commit();
		
		TitleText.text						= title;
		BodyText.text						= body;

		// タブ展開アニメ
		iTween.ValueTo(gameObject,
		               iTween.Hash(
			"from",		new Color(0f,0f,0f,0f),
			"to",		new Color(0f,0f,0f,0.6f),
			"time",		0.2f,
			"onupdate",	(Action< Color >)((colorOut) => {
			// The mask is optional; without it only the fade has no effect.
			if (m_BlackMask!=null)
			{
				m_BlackMask.color				= colorOut;
				m_BlackMask.Commit();
			}
		})
		               ));
		gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Change Archive State.
	/// </summary>
	/// <param name="is_archive">editable?</param>
	public void ChangeArchive( bool is_archive )
	{
		// Guard and unguard buttons are mutually exclusive, so only the action that changes the
		// current state is offered.
		MailGUardButton.gameObject.SetActive( !is_archive );
		MailUnguardButton.gameObject.SetActive( is_archive );
		MailGuardIcon.SetActive( is_archive );
		exSprite mail_delete_sprite = MailDeleteButton.GetComponent<exSprite>();
		BoxCollider mail_delete_box = MailDeleteButton.GetComponent<BoxCollider>();
		// Delete is reset to enabled first so that clearing archive also undoes an earlier
		// grey-out.
		mail_delete_sprite.color = Color.white;
		mail_delete_box.enabled = true;
		// 削除できない場合はグレーアウトする！	
		if( is_archive )
		{
			mail_delete_sprite.color = Color.gray;
			// Turning off the collider is what actually blocks deletion; the grey colour is only
			// the cue.
			mail_delete_box.enabled = false;
		}
		mail_delete_sprite.Commit();
		
		// Fires on every change after Show, including repeats of the same value.
		if (null != m_OnProtectionModified)
		{
			m_OnProtectionModified(is_archive);
		}
	}
    
    /// <summary>
    /// 詳細タブを閉じるアニメ
    /// </summary>
	public void Close(Action complete = null)
	{
		// No closing animation is played yet; complete runs at once.
		if (null != complete) complete();
	}

	#endregion
    
	/// <summary>
	/// Routes all four buttons' presses to obj; buttons left unassigned are skipped.
	/// </summary>
	public void SetCallbackObject(GameObject obj)
	{
		if (m_MailCloseButton != null)  m_MailCloseButton.CallBackClass = obj;
		if (m_MailDeleteButton != null) m_MailDeleteButton.CallBackClass = obj;
		if (m_MailGuardButton != null)  m_MailGuardButton.CallBackClass = obj;
		if (m_MailUnguardButton != null) m_MailUnguardButton.CallBackClass = obj;
	}
}
