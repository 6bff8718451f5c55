/*
 * MenuConsts holds fixed menu layout numbers. MenuTitleController shows a title in one of two
 * banners, with or without a face, by activating that banner, hiding the other, setting its
 * sprite-font text and sliding it in from 300 units to the left. DismissTitle slides any active
 * banner 300 units left without deactivating it. The animate parameters are not read.
 */
using UnityEngine;

public static class MenuConsts {
    // Menu配置
    public static readonly int START_POSITION_Y = 200;
    public static readonly int START_POSITION_X = -160;
    public static readonly int MARGIN_WIDTH = 110;
    public static readonly int MARGIN_HEIGHT = 110;
}
    
/// <summary>
/// メニュー画面のタイトル表示
/// </summary>
public class MenuTitleController : Singleton<MenuTitleController> {
	[SerializeField]
    private PositionOrientationHandler m_TitleBg;
	[SerializeField]
    private PositionOrientationHandler m_TitleBgWithFace;
	[SerializeField]
    private exSpriteFont m_TextTitle;
	[SerializeField]
    private exSpriteFont m_TextTitleWithFace;
	
	protected override void Initialize() {
	}

	/// <summary>
	/// タイトル表示.
	/// </summary>
    public void ShowTitle(string title, bool face, bool animate) {
		if (face) {
			Activate(m_TitleBgWithFace, m_TitleBg);
			m_TextTitleWithFace.text = title;
			m_TextTitleWithFace.Commit();
			this.ShowAnimation( m_TitleBgWithFace.gameObject );
		}
		else {
			Activate(m_TitleBg, m_TitleBgWithFace);
			m_TextTitle.text = title;
			m_TextTitle.Commit();
			this.ShowAnimation( m_TitleBg.gameObject );
		}
    }
    
	/// <summary>
	/// タイトル削除
	/// </summary>
	public void DismissTitle(bool animate) {
		if (m_TitleBg.gameObject.activeInHierarchy) {
			this.DismissAnimation( m_TitleBg.gameObject );
        }
		if (m_TitleBgWithFace.gameObject.activeInHierarchy) {
			this.DismissAnimation( m_TitleBgWithFace.gameObject );
        }
	}
	
	private void Activate(PositionOrientationHandler active, PositionOrientationHandler deactive) {
		// An already active banner gets Reposition; a newly activated one is only switched on.
		if (active.gameObject.activeInHierarchy) {
			active.Reposition();
		} else {
			active.gameObject.SetActive(true);
		}
		deactive.gameObject.SetActive(false);
	}

	/// <summary>
	/// タイトル表示開始
	/// </summary>
	private void ShowAnimation( GameObject title )
	{
		// The banner jumps 300 units left at once, waits 0.3 s, then moves 300 right over 0.5 s,
		// ending where it started.
		title.transform.position += Vector3.left * 300;
		
		iTween.MoveBy( title, iTween.Hash(
			"amount",	Vector3.right * 300,
			"delay",	0.3f,
			"time",		0.5f
			) );
	}

	/// <summary>
	/// 表示削除開始
	/// </summary>
	private void DismissAnimation( GameObject title )
	{
		// After this the banner stays active, 300 units left of where it was.
		iTween.MoveBy( title, iTween.Hash(
			"amount",	Vector3.left * 300,
			"delay",	0.3f,
			"time",		0.5f
			) );
	}
}
