using UnityEngine;
using System.Collections;

public class AllSlingBackground : MonoBehaviour
{
	private const float hidingDuration = .5f;
	
	private GUIAnchor _anchor;
	
	public void Show()
	{
		_anchor.RelativeOffset = _anchor.RelativeOffset.XReplacedBy(0f);
	}
	
	public YieldInstruction Hide()
	{
		iTween.ValueTo(gameObject,
			new Hashtable {
				{"from", 0f},
				{"to", 1f},
				{"time", hidingDuration},
				{"onupdate", "HidingUpdate"},
			});
		// Callers can yield this to wait until the slide ends.
		return new WaitForSeconds(hidingDuration);
	}
	
	void Awake()
	{
		_anchor = GetComponent<GUIAnchor>();
	}
	
	void HidingUpdate(float t)
	{
		// t runs from 0 to 1, so the x offset slides from 0 to 2 viewport widths.
		_anchor.RelativeOffset = _anchor.RelativeOffset.XReplacedBy(2f * t);
	}
}
