/*
 * Scrolls a TextMesh to the left, ticker style, when its rendered width reaches a threshold. Init
 * records the start position and resets. CheckAndStartScroll waits until the renderer reports
 * bounds, optionally squeezes the x scale to a maximum width, then calls Reset to switch scrolling
 * on or off. While enabled, LateUpdate moves the object left each frame. Once the right edge
 * passes the start, the object jumps to the start plus m_RespornOffset. Near the start it pauses
 * for m_InterbalSec before the next pass.
 */
using UnityEngine;
using System.Collections;

public class TextMeshScroller : MonoBehaviour
{
	[SerializeField] bool m_IsEnable;
	[SerializeField] TextMesh	m_Text;
	/// <summary>
	/// Its lossyScale turns world-space renderer bounds into units comparable with the width
	/// thresholds.
	/// </summary>
	private Transform cachedTextTransform;
	[SerializeField] SCROLL_DIR m_Dir;
	Vector3 m_DefaultPos = Vector3.zero;
	Vector3 m_DefaultLocalPos = Vector3.zero;
	/// <summary>
	/// Added to the start position when the text has scrolled fully past it; a positive x places
	/// the text to the right of the start.
	/// </summary>
	[SerializeField] Vector3 m_RespornOffset = Vector3.zero;
	[SerializeField] float m_InterbalSec;
	string m_CacheText = string.Empty;
	[SerializeField] float m_SpeedRate = 10f;
	/// <summary>
	/// Minimum rendered width, times the text transform's world x scale, needed before scrolling
	/// starts or restarts.
	/// </summary>
	[SerializeField] int m_ScrollStartLength = 16;
	[SerializeField] bool m_Loop = true;
	/// <summary>
	/// Seconds left in the pause; Reset sets it to zero or to m_InterbalSec.
	/// </summary>
	float m_Interbal;
	[SerializeField] bool m_IsScaling = false;
	[SerializeField] float m_BaseScale = 1f;
	[SerializeField] float m_MaxLength = 1f;

	[Header("英語版")]
	[SerializeField] protected TextMesh m_Shadow;

	private enum SCROLL_DIR
	{
		LEFT,
		RIGHT,
		TOP,
		BOTTOM,
	}

	public bool IsEnable
	{
		get { return m_IsEnable; }
		set { m_IsEnable = value; }
	}

	void Awake()
	{
		Init();
	}

	public void Init()
	{
		if (null == m_Text)
		{
			var text = gameObject.GetComponent<TextMesh>();
			if (null != text)
			{
				m_Text = text;
			}
			else
			{
				// Without any TextMesh the component disables itself, so LateUpdate never runs.
				enabled = false;
				return;
			}
		}

		m_DefaultPos = transform.position;
		m_DefaultLocalPos = transform.localPosition;
		cachedTextTransform = m_Text.transform;
		Reset();
	}

	/// <summary>
	/// Only LEFT yields a non-zero vector; every other direction returns zero.
	/// </summary>
	Vector3 GetVelocity(SCROLL_DIR dir)
	{
		Vector3 velocity = Vector3.zero;

		switch (dir)
		{
		case SCROLL_DIR.LEFT:
			velocity = Vector3.left;
			break;
		}

		return velocity;
	}

	void LateUpdate()
	{
		if (!IsEnable) return;

		Vector3 velocity = GetVelocity(m_Dir);
		var baseScale = m_IsScaling ? m_BaseScale : 1.0f;

		if (m_Dir == SCROLL_DIR.LEFT)
		{
			var pos = transform.localPosition;

			if (pos.x > m_DefaultLocalPos.x)
			{
				// Within 2 units of the start, after the scale factor, the text holds still and
				// counts down the pause. It then snaps to the start only if it is still wide
				// enough, so text that became short stays where it is.
				if (Mathf.Abs(m_DefaultLocalPos.x - transform.localPosition.x) * baseScale <= 2)
				{
					if (m_Loop)
					{
						m_Interbal -= Time.deltaTime;

						if (m_Interbal <= 0)
						{
							Bounds bounds = m_Text.renderer.bounds;
							var max = bounds.max;
							if ((max.x - m_Text.renderer.bounds.min.x) >= m_ScrollStartLength * cachedTextTransform.lossyScale.x)
							{
								transform.localPosition = m_DefaultLocalPos;
							}
						}
					}
					return;
				}
			}

			transform.localPosition += velocity * m_SpeedRate * Time.deltaTime;

			{
				var textPos = transform.localPosition;

				// The right edge is the local x plus the world width divided by the world x scale,
				// times baseScale. For example, width 6, scale 2 and baseScale 1 give 3; at local
				// x -3.5 with the start at 0 the sum is -0.5, so the text respawns.
				if ((textPos.x + m_Text.renderer.bounds.size.x / cachedTextTransform.lossyScale.x * baseScale) < m_DefaultLocalPos.x)
				{
					transform.localPosition = m_DefaultLocalPos + m_RespornOffset;
					m_Interbal = m_InterbalSec;
				}
			}
		}
	}

	public void Reset(bool enable = false)
	{
		if (null == m_Text) return;
		IsEnable = enable;
		transform.localPosition = m_DefaultLocalPos;
		m_CacheText = m_Text.text;
		m_Interbal = 0;

		if (IsEnable)
		{
			m_Interbal = m_InterbalSec;
			// Subtracting Vector3.left places the text one unit right of the start. While
			// baseScale keeps that within 2, the first frames take the pause branch and wait
			// m_InterbalSec.
			transform.localPosition = m_DefaultLocalPos - GetVelocity(m_Dir);
		}

		if (m_Shadow == null) return;
		// The shadow mesh takes this object's renderer material.
		m_Shadow.renderer.material = gameObject.renderer.material;
	}

	public void CheckAndStartScroll()
	{
		if (null != m_Text)
		{
			m_Text.gameObject.SetActive(true);
			Scaling();
			StartCoroutine (CheckToReset());
		}
	}
	
	IEnumerator CheckToReset()
	{
		if(!enabled)
		{
			yield break;
		}

		// Empty text ends the check without calling Reset, leaving the current scroll state
		// unchanged.
		if (null == m_Text || Mathf.Approximately(m_Text.text.Length, 0)) yield break;
		
		//テキストの幅計算が終わるまで待ち
		while (m_Text.renderer.bounds.max.x <= 0.0f)
		{	
			yield return null;
		}

		Scaling();

		// For example, a threshold of 16 and a world x scale of 0.1 need a rendered width of at
		// least 1.6.
		bool isEnable = (m_Text.renderer.bounds.max.x - m_Text.renderer.bounds.min.x) >= m_ScrollStartLength * cachedTextTransform.lossyScale.x;
		Reset(isEnable);
	}

	private void Scaling()
	{
		if (m_IsScaling)
		{
			Bounds bounds = m_Text.renderer.bounds;
			var max = bounds.max;
			var width = max.x - m_Text.renderer.bounds.min.x;
			if (width < 0) return;

			if (width >= m_MaxLength * cachedTextTransform.lossyScale.x)
			{
				// For example, m_MaxLength 1, scale 0.5 and width 2 give 0.5 / 2 = 0.25. Narrower
				// text keeps the previous m_BaseScale, which is still applied below.
				m_BaseScale = m_MaxLength * cachedTextTransform.lossyScale.x / width;
			}

			var scale = Vector3.one;
			scale.x = 1f * m_BaseScale;
			transform.localScale = scale;
		}
	}
}
