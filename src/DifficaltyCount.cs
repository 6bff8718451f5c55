/*
 * Shows a difficulty rating as a row of cloned sprites and stretches a border background to fit
 * the row. Awake caches the template sprite's width and the locator's starting position. SetDiff
 * then destroys the previous clones and instantiates one clone of the template per difficulty
 * point under the locator. It then hides the template, resizes the background and shifts the
 * locator from its cached base position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DifficaltyCount : MonoBehaviour
{
	[SerializeField]
	private exSpriteBorder m_Bg;

	[SerializeField]
	private Transform m_RateLocator;

	[SerializeField]
	private exSprite m_RateSpriteBase;

	[SerializeField]
	private List<Transform> m_RateSpriteList = new List<Transform>();

	[SerializeField]
	private float m_SpriteMargin;

	/// <summary>
	/// Starts at -1 so the first SetDiff rebuilds the row unless it is called with -1.
	/// </summary>
	private int m_LastDifficult = -1;

	private float m_SpriteWidth;

	private Vector3 m_LocatorBasePos;

	public int defaultDiff = 1;

	private void Awake()
	{
		this.m_LastDifficult = -1;
		if (this.m_RateSpriteBase != null)
		{
			this.m_SpriteWidth = this.m_RateSpriteBase.width;
		}
		if (this.m_RateLocator != null)
		{
			this.m_LocatorBasePos = this.m_RateLocator.localPosition;
		}
	}

	public void SetDiff(int difficult)
	{
		if (this.m_RateLocator == null)
		{
			return;
		}
		if (this.m_RateSpriteBase == null)
		{
			return;
		}
		if (this.m_LastDifficult == difficult)
		{
			return;
		}
		this.m_LastDifficult = difficult;
		if (this.m_RateSpriteList.Count > 0)
		{
			this.m_RateSpriteList.ForEach(delegate(Transform s)
			{
				if (s != null)
				{
					UnityEngine.Object.Destroy(s.gameObject);
				}
			});
			this.m_RateSpriteList.Clear();
		}
		// The template is switched on while cloning so each clone starts active, and it is hidden
		// again after the loop.
		this.m_RateSpriteBase.gameObject.SetActive(true);
		for (int i = 0; i < difficult; i++)
		{
			Transform rateSprite = UnityEngine.Object.Instantiate(this.m_RateSpriteBase.transform) as Transform;
			rateSprite.parent = this.m_RateLocator;
			// Clone i sits at i*(width+margin)*scale.x; for example width 20, margin 4 and scale 1
			// give 0, 24 and 48 for three points.
			rateSprite.localPosition = Vector3.right * (this.m_SpriteWidth + this.m_SpriteMargin) * this.m_RateSpriteList.Count * this.m_RateSpriteBase.scale.x;
			this.m_RateSpriteList.Add(rateSprite);
		}
		this.m_RateSpriteBase.gameObject.SetActive(false);
		if (this.m_Bg != null)
		{
			Vector3 localPosition = this.m_Bg.transform.localPosition;
			float bgGapX = Mathf.Abs(localPosition.x - this.m_RateLocator.transform.localPosition.x);
			// The background width is twice the background-to-locator gap in unscaled units plus
			// one slot per clone; with a gap of 10 and the slots above, that is 20 + 72 = 92.
			this.m_Bg.width = bgGapX * 2f / this.m_RateSpriteBase.scale.x + (this.m_SpriteWidth + this.m_SpriteMargin) * this.m_RateSpriteList.Count;
			this.m_Bg.Commit();
		}
		// Offsetting from the cached base rather than the current position keeps repeated calls
		// from piling up the half-margin shift.
		this.m_RateLocator.localPosition = this.m_LocatorBasePos + Vector3.right * this.m_SpriteMargin / 2f;
	}
}
