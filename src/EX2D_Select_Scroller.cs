/*
 * Lets the open selector list scroll vertically. It hooks the selector's events in Awake and
 * records the selector's position once setup completes. It is enabled only while the list is open.
 */
using UnityEngine;

public class EX2D_Select_Scroller : MonoBehaviour {
	[SerializeField][AutoSet(false)]
	private EX2D_Select selector;

	[SerializeField]
	private float bottomLimitOffset;

	[SerializeField]
	private float scrollEnableHeight;

	void Awake()
	{
		selector.onSetupComplete += OnSetupComplete;
		selector.onChangeOpenState += OnChangeOpenState;
	}

	private Vector3 defaultPosition;
	void OnSetupComplete()
	{
		defaultPosition = selector.transform.localPosition;
	}
	
	void OnChangeOpenState(bool open)
	{
		enabled = open;
	}

	public void OnTouchMoved(Vector3 inputPosition, Vector3 deltaPosition)
	{
		if(!this.enabled || scrollEnableHeight > selector.height)
			return;

		var pos = transform.localPosition;

		pos.y += deltaPosition.y;
		// Clamps the offset between the recorded position and the overflow: a height of 300,
		// scrollEnableHeight 200 and bottomLimitOffset 10 allow up to 110 above it.
		pos.y = Mathf.Clamp(pos.y, defaultPosition.y, defaultPosition.y + (selector.height - scrollEnableHeight) + bottomLimitOffset);

		transform.localPosition = pos;
	}

	public void SetScrollEnableHeight(float height)
	{
		scrollEnableHeight = height;
		// A zero move re-applies the clamp with the new height.
		OnTouchMoved(Vector3.zero, Vector3.zero);
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		var pos = transform.position;
		pos.y -= scrollEnableHeight * 0.5f;
		Gizmos.DrawWireCube(pos, new Vector3(100, scrollEnableHeight, 0));
	}
}
