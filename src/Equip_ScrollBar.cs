/*
 * Positions a scrollbar sprite along an EX2D scroll view's axis every frame, in proportion to how
 * far the view's locator has moved. Awake places the bar at its start on the scroll axis. Update
 * works out the travel length as the background border minus the bar, and the content length from
 * item size, margin, item count and lines, minus the viewport size for the current orientation. It
 * then maps the locator offset onto that travel and clamps the result to the two ends.
 */
using UnityEngine;

/// <summary>
/// Equip scroll bar.
/// </summary>
public class Equip_ScrollBar : MonoBehaviour
{
	[SerializeField]
	private EX2D_ScrollView_Helper m_ScrollViewHelper;

	/// <summary>
	/// スクロールビューのコンポーネント
	/// </summary>
	private EX2D_ScrollView		m_ScrollView;
	/// <summary>
	/// Fetched on the first Update that gets this far, from the scroll view helper's object; it
	/// stays null if that object has no such component, and the viewport size then counts as 0.
	/// </summary>
	private ScrollViewSizeOrientationHandler m_SizeHandler;
	
	/// <summary>
	/// スクロールビュー内のLocatorのTransformがスクロールしているかどうかの判別に使う
	/// </summary>
	private Transform			m_LocatorTrans;
	
	/// <summary>
	/// スクロールバー(?)
	/// </summary>
	[SerializeField]
	private exSpriteBorder		m_Bar;
	[SerializeField]
	private exSpriteBorder		m_BgBorder;

	/// <summary>
	/// スクロールさせる最大の距離。スクロールビュー内の外がわの長さよりも短くなり、外からはみ出さないようにするもの。
	/// </summary>
	public float				m_ScrollLength;

	public float m_ScaleRate;
	
	/// <summary>
	/// Rest position of the bar: half the bar's length back along the scroll axis, with z at -1.
	/// </summary>
	Vector3	m_LocalStPos = Vector3.zero;
	
	void Awake()
	{
		m_ScrollView = m_ScrollViewHelper.ScrollView;

		if (m_ScrollView.direction == EX2D_ScrollView_Direction.Vertical)
		{
			// For a vertical view with a bar 80 tall, the start is y -40.
			m_LocalStPos.y = m_Bar.height/2f * -1.0f;
		}
		else
		{
			m_LocalStPos.x = m_Bar.width/2f * -1.0f;
		}
		
		m_LocalStPos.z = -1f;
		m_Bar.transform.localPosition = m_LocalStPos;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// スクロール可能じゃない場合は挙動しない
		if ( ! m_ScrollView.enabled ) { return; }

		// 最初のLocator取得
		if (m_LocatorTrans == null)
		{
			// The first enabled frame only captures the locator transform and leaves the bar where
			// it is; tracking starts on the next frame.
			m_LocatorTrans = m_ScrollView.LocatorTransform;
			return;
		}

		// The travel length is based on the border length along the scroll axis.
		m_ScrollLength = (m_ScrollView.direction == EX2D_ScrollView_Direction.Vertical) ? m_BgBorder.height : m_BgBorder.width;

		// スクロール範囲計算
		if (m_ScrollView.direction == EX2D_ScrollView_Direction.Vertical)
		{
			// Worked case: a background 400 tall and a bar 80 tall at scale 1 give 320 units of
			// travel. At scale 0.5 the travel is 160, and at the end of travel 160 / 0.5 puts the
			// bar back at 320 local units.
			m_ScaleRate = this.transform.localScale.y;
			m_ScrollLength = m_ScrollLength - m_Bar.height;
			// Travel is multiplied by the scale on both axes, and divided again when positioning.
			m_ScrollLength *= m_ScaleRate;
		}
		else
		{
			m_ScaleRate = this.transform.localScale.x;
			m_ScrollLength =  m_ScrollLength - m_Bar.width;
			m_ScrollLength *= m_ScaleRate;
		}

		// キャラリストのパラメータ
		EX2D_ScrollView_Parameter param = m_ScrollViewHelper.GetParam();

		// スクロール可動範囲外処理
		// Locatorの現在の座標
		float locPos = -1.0f * m_LocatorTrans.localPosition.y / m_ScaleRate;
		
		// 無限の場合はスキップ
		if (float.IsInfinity(locPos))
		{
			// A scale of 0 makes this division infinite for a non-zero locator y, and the frame is
			// skipped.
			return;
		}

		// 真ん中押しすぎるとLocator座標がマイナスになるので万が一でも0から動かないように
		if( -1f * locPos < 0f )
		{
			// Skips the frame while the locator's y divided by the scale is negative, leaving the
			// bar at its last position.
			return;
		}
		
		// 縦横それぞれで必要なスクロールバーの座標を計算する
		float pos = 0f;

		if( m_SizeHandler == null ) m_SizeHandler = m_ScrollViewHelper.GetComponent<ScrollViewSizeOrientationHandler>();
		// Viewport length subtracted from the content: landscapeSize.y in any non-portrait mode,
		// otherwise portraitSize.y; the y component is used for both scroll directions.
		if( m_SizeHandler != null ) pos = ( Singleton<OrientationManager>.I.CurrentMode != OrientationManager.Orientation.PORTRAIT ) ? m_SizeHandler.landscapeSize.y : m_SizeHandler.portraitSize.y;

		if (m_ScrollView.direction == EX2D_ScrollView_Direction.Vertical)
		{
			// 縦スクロールのバーの座標の示す値
			float val = ( param.m_ItemHeight + param.m_MarginHeight ) * Mathf.CeilToInt( (float)m_ScrollViewHelper.Items.Count / param.m_Line ) - pos;
			// Worked case: 10 items in 2 lines with item height 100 and margin 10, and a viewport
			// of 300, give (110 × 5) − 300 = 250 of scrollable content. A locator y of 125 with
			// 320 of travel then gives 160, halfway.
			locPos = m_ScrollLength * m_LocatorTrans.localPosition.y / val;

			// スクロールフレーム内
			if (locPos < 0.0f)
			{
				locPos = 0.0f;
			}
			else if (locPos > m_ScrollLength)
			{
				locPos = m_ScrollLength;
			}

			if (!float.IsNaN(locPos) && !float.IsInfinity(locPos))
			{
				// The bar moves down from its start, so a start of y -40 with locPos 160 at scale
				// 1 puts the bar at y -200. NaN, such as 0 × 320 / 0 when the content equals the
				// viewport and the locator is at 0, leaves the bar unmoved.
				m_Bar.transform.localPosition = m_LocalStPos + Vector3.up * locPos * -1.0f / m_ScaleRate;
			}
		}
		else
		{
			// 横スクロールのバーの座標
			float val = ( param.m_ItemWidth + param.m_MarginWidth ) * Mathf.CeilToInt( (float)m_ScrollViewHelper.Items.Count / param.m_Line ) - pos;
			locPos = m_ScrollLength * m_LocatorTrans.localPosition.x / val;

			// スクロールフレーム内
			if (locPos < 0.0f)
			{
				locPos = 0.0f;
			}
			else if (locPos > m_ScrollLength)
			{
				locPos = m_ScrollLength;
			}

			if (!float.IsNaN(locPos) && !float.IsInfinity(locPos))
			{
				m_Bar.transform.localPosition = m_LocalStPos + Vector3.right * locPos * -1.0f / m_ScaleRate;
			}
		}
	}
}
