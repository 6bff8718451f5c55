/*
 * Shows one icon per field synergy by cloning a template sprite leftward from a locator, then
 * widens a bordered background to fit. Awake caches the template's scaled width and the locator's
 * starting position. Each SetSynergy call destroys the previous clones, builds new ones, and
 * resets the locator from that cached position so offsets do not pile up.
 */
using System.Collections.Generic;
using UnityEngine;

public class SynergyCount : MonoBehaviour
{
	[SerializeField]
	List<Transform> m_RateSpriteList = new List<Transform>();
	private float m_SpriteWidth;
	
	/// <summary>
	/// Sprite names keyed by synergy material; each material passed to SetSynergy must be a key
	/// here, because the indexer is used.
	/// </summary>
	private Dictionary<int, string> m_IconName = new Dictionary<int, string>() {
		{ 0, string.Empty },
		{ 1, "icon_sinergy_040" },
		{ 2, "icon_sinergy_020" },
		{ 3, "icon_sinergy_030" },
		{ 4, "icon_sinergy_010" },
		{ 5, "icon_sinergy_050" },
		{ 6, string.Empty },
		{ 7, string.Empty },
	};
	
	[SerializeField]
	private exSpriteBorder m_Bg;
	[SerializeField] private float m_bgLengthBase = 70f;
	[SerializeField] private Transform m_RateLocator;
	[SerializeField] private exSprite m_RateSpriteBase;
	[SerializeField] private float m_SpriteMargin;
	
	private Vector3 m_LocatorBasePos;
	
	private List<FieldSynergy> m_LastSynergyList;

	private void Awake() {
		m_LastSynergyList = null;
		
		if (m_RateSpriteBase != null) {
			// Uses the scaled width, so a template at scale 0.5 takes half its nominal width in
			// the layout.
			m_SpriteWidth = m_RateSpriteBase.width * m_RateSpriteBase.scale.x;
		}
		
		if (m_RateLocator != null) {
			m_LocatorBasePos = m_RateLocator.localPosition;
		}
	}
	
	public void SetSynergy(List<FieldSynergy> synergyList) {
		if (m_RateSpriteList != null && m_RateSpriteList.Count > 0) {
			// Every transform in the list is destroyed, including any assigned in the inspector.
			m_RateSpriteList.ForEach(delegate(Transform s) {
				if (s != null) {
					Destroy(s.gameObject);
				}
			});
			m_RateSpriteList.Clear();
		}
		
		// Empty input returns after clearing, which leaves no icons shown.
		if (synergyList == null || synergyList.Count == 0) {
			return;
		}
		
		m_LastSynergyList = synergyList;
		
		if (m_RateLocator == null) {
			return;
		}
		
		if (m_RateSpriteBase == null) {
			return;
		}
		
		// The template is activated so the clones start active, then hidden again after the loop.
		m_RateSpriteBase.gameObject.SetActive(true);
		
		for (int i = 0; i < synergyList.Count; i++) {
			Transform rateSpriteTran = Instantiate(m_RateSpriteBase.transform) as Transform;
			exSprite rateSprite = rateSpriteTran.GetComponent<exSprite>();
			
			if (rateSprite != null) {
				rateSprite.SetSprite(rateSprite.atlas, rateSprite.atlas.GetIndexByName(m_IconName[synergyList[i].material]), false);
				rateSprite.Commit();
			}
			
			rateSpriteTran.parent = m_RateLocator;
			// Each clone goes one step further left: with width 40 and margin 4, the third clone
			// (i = 2) sits 88 units left of the template.
			rateSpriteTran.localPosition = m_RateSpriteBase.transform.localPosition + Vector3.left * (m_SpriteWidth + m_SpriteMargin) * i;
			m_RateSpriteList.Add(rateSpriteTran);
		}
		
		m_RateSpriteBase.gameObject.SetActive(false);
		
		if (m_Bg != null) {
			float baseBgLength = m_bgLengthBase;
			// With base 70, width 40, margin 4 and 3 icons: 70 + 48 * 2 = 166.
			m_Bg.width = baseBgLength + (m_SpriteWidth + m_SpriteMargin * 2f) * (m_RateSpriteList.Count - 1);
			Debug.Log("[SynergyCount:g]" + baseBgLength + "   " + m_Bg.width);
			
			m_Bg.Commit();
		}
		
		// Computed from the cached base position rather than the current one.
		m_RateLocator.localPosition = m_LocatorBasePos + Vector3.right * m_SpriteMargin / 2f;
	}
}
