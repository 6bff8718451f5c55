/*
 * Turns the base controller's touch callbacks into a one-frame tap flag. A touch that ends without
 * passing the drag distance arms a pending tap, and the next Update exposes it through IsTouched
 * for one frame only.
 */
using UnityEngine;

/// <summary>
/// 汎用ボタン
/// </summary>
public class EX2D_DetectTouch : EX2D_GUIController {
	
	protected bool IsTouched { get; private set; }
	
	protected Vector3 InputPos { get; private set; }

	protected float m_dragThresholdLength = 5;
	
	private bool m_isTouch;
	private bool m_isDraging;
	private Vector3 m_startPos;
	
	public override void Open(string animationName = "None")
	{
		base.Open(animationName);
	}
	
	public override void Update ()
	{
		base.Update();
		
		// The flag set in OnTouchEnded is moved into IsTouched and cleared here, so a tap stays
		// visible for exactly one Update.
		if(m_isTouch)
		{
			IsTouched = true;
			m_isTouch = false;
		}
		else
		{
			IsTouched = false;
		}
	}
	
	protected override bool OnTouchBegan(UnityEngine.Vector3 inputPosition)
	{
		// Clears any tap not yet seen by Update, so only the newest touch counts.
		m_isTouch = false;
		m_isDraging = false;
		InputPos = inputPosition;
		m_startPos = inputPosition;
		
		return base.OnTouchBegan(inputPosition);
	}
	
	protected override bool OnTouchMoved(UnityEngine.Vector3 inputPosition, UnityEngine.Vector3 deltaPosition)
	{
		// Once a drag starts, the base handler no longer gets move events until the touch ends.
		if(m_isDraging)
		{
			InputPos = inputPosition;
			return false;
		}
		
		// The threshold scales with screen width against 480 pixels: the default 5 on a 960-wide
		// screen becomes 10 pixels.
		float threshold = m_dragThresholdLength * (Screen.width/480f);
		
		if(Vector2.Distance(new Vector2(m_startPos.x, m_startPos.y), new Vector2(inputPosition.x, inputPosition.y)) > threshold)
		{
			m_isDraging = true;
		}

		return base.OnTouchMoved(inputPosition, deltaPosition);
	}
	
	protected override bool OnTouchEnded(Vector3 inputPosition)
	{
		InputPos = inputPosition;
		
		if(!m_isDraging)
		{
			m_isTouch = true;
		}
		m_isDraging = false;
		
		return base.OnTouchEnded(inputPosition);
	}
}
