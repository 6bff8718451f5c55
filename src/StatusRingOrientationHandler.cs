/*
 * Positions and scales the status ring per screen orientation on top of
 * PositionOrientationHandler, adding a hidden position and an enlarged mode, both animated with
 * iTween. Position is Pos, which picks the showing or hidden spot for the current orientation,
 * plus an orientation offset only while showing. Show/Hide and ScaleChange/ResetScale are guarded
 * by flags, so repeated calls do nothing. ScaleChange saves the positions that ResetScale
 * restores, so the two must be paired. Each tween's completion calls OnChangedOrientation to snap
 * to the final computed position and scale.
 */
using UnityEngine;
public class StatusRingOrientationHandler : PositionOrientationHandler
{
	private bool isScaling = false;
	private Vector2 prevLandPos;
	private Vector2 prevPortPos;

	[SerializeField]
	private Vector2 hideLandPos;
	[SerializeField]
	private Vector2 hidePortPos;
	private bool isShowing = true;
	[SerializeField]
	private Vector3 customLandScale;
	[SerializeField]
	private Vector3 customPortScale;
	[SerializeField]
	private Vector3 landPosOffset;
	[SerializeField]
	private Vector3 portPosOffset;
	
	[SerializeField]
	private Vector3 m_LandscapeScale;
	[SerializeField]
	private Vector3 m_PortlaitScale;
	
	private float multiply = 1.5f;
	private float fixPosX = 0.06f;
	private float fixPosY = 0.04f;

	/// <summary>
	/// Places the ring immediately, with no tween, using the same position rule as PosTween.
	/// </summary>
	protected override void OnChangedOrientation( OrientationManager.Orientation o )
	{
		Transform trans = transform;
		if( o == OrientationManager.Orientation.LANDSCAPE )
		{
			trans.position = OrientationManager.CalcPosition( Root, Pos, trans.position.z ) + (IsShowing ? Offset : Vector3.zero );
			transform.localScale = Scale;
		}
		else
		{
			trans.position = OrientationManager.CalcPosition( Root, Pos, trans.position.z ) + (IsShowing ? Offset : Vector3.zero );
			transform.localScale = Scale;
		}
	}

	public bool IsShowing
	{
		get
		{
			return isShowing;
		}
		private set
		{
			isShowing = value;
		}
	}
	
	public void Show()
	{
		if( IsShowing ) {
			return;
		}
		IsShowing = true;
		PosTween();
	}
		
	public void Hide()
	{
		if( ! IsShowing ) {
			return;
		}
		IsShowing = false;
		PosTween();
	}

	public bool IsScaling
	{
		get
		{
			return isScaling;
		}
		set
		{
			isScaling = value;
		}
	}
		
	/// <summary>
	/// Multiplies both scales by 1.5, so (1,1,1) becomes (1.5,1.5,1.5). It remembers the current
	/// positions and moves to the given ones shifted by +0.06 in x and -0.04 in y.
	/// </summary>
	public void ScaleChange( Vector2 posLand, Vector2 posPort )
	{
		if( IsScaling ) {
			return;
		}
		IsScaling = true;
		landscapeScale *= multiply;
		portlaitScale *= multiply;
		
		prevLandPos = landscapePosition;
		prevPortPos = portraitPosition;
		landscapePosition = new Vector2( posLand.x + fixPosX, posLand.y - fixPosY );
		portraitPosition = new Vector2( posPort.x + fixPosX, posPort.y - fixPosY );
		ScaleTween();
		PosTween();
	}
	
	public void ResetScale()
	{
		if( ! IsScaling ) {
			return;
		}
		IsScaling = false;
		// Dividing by multiply undoes the factor applied in ScaleChange, bringing 1.5 back to 1.
		landscapeScale = landscapeScale * 1 / multiply;
		portlaitScale = portlaitScale * 1 / multiply;
		
		landscapePosition = prevLandPos;
		portraitPosition = prevPortPos;
		ScaleTween();
		PosTween();
	}

	private void PosTween()
	{
		// Uses the same position rule as OnChangedOrientation, so the snap at completion lands
		// where the tween ends.
		Vector3 pos = OrientationManager.CalcPosition( Root, Pos, transform.position.z ) + (IsShowing ? Offset : Vector3.zero );
		iTween.MoveTo(
				gameObject,
				iTween.Hash(
						"x", pos.x,
						"y", pos.y,
						"z", pos.z,
						"time", 0.4f,
						"oncomplete", (System.Action)(()=>
						{
								OnChangedOrientation(Singleton<OrientationManager>.I.CurrentMode);
						}),
						"easetype", iTween.EaseType.easeOutBack
				)
		);
	}


	/// <summary>
	/// Only x and y are tweened; z is applied by the snap in oncomplete.
	/// </summary>
	private void ScaleTween()
	{
		iTween.ScaleTo(
				gameObject,
				iTween.Hash(
						"x", Scale.x,
						"y", Scale.y,
						"time", 0.4f,
						"oncomplete", (System.Action)(()=>
						{
								OnChangedOrientation(Singleton<OrientationManager>.I.CurrentMode);
						}),
						"easetype", iTween.EaseType.easeOutBack
				)
		);
	}

	/// <summary>
	/// Chosen by the base class's m_CurrentOrientation, while Pos and Scale read
	/// OrientationManager's CurrentMode.
	/// </summary>
	private Vector3 Offset
	{
		get
		{
			if( m_CurrentOrientation == OrientationManager.Orientation.LANDSCAPE )
			{
				return landPosOffset;
			}
			else
			{
				return portPosOffset;
			}
		}
	}
	
	private Vector2 Pos
	{
		get
		{
			if( Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.LANDSCAPE )
			{
				if( IsShowing )
					return landscapePosition;
				else return hideLandPos;
			}
			else
			{
				if( IsShowing )
					return portraitPosition;
				else return hidePortPos;
			}
		}
	}

	private Vector3 Scale
	{
		get
		{
			if( Singleton<OrientationManager>.I.CurrentMode == OrientationManager.Orientation.LANDSCAPE )
			{
				return landscapeScale;
			}
			else
			{
				return portlaitScale;
			}
		}
	}
	
	public Vector3 landscapeScale
	{
		get
		{
			return m_LandscapeScale;
		}
		set
		{
			m_LandscapeScale = value;
		}
	}
	public Vector3 portlaitScale
	{
		get
		{
			return m_PortlaitScale;
		}
		set
		{
			m_PortlaitScale = value;
		}
	}
}
