/*
 * Places this object at a per-orientation position relative to m_Root. In world mode the landscape
 * or portrait point, with its own z, is transformed out of m_Root's local space. Otherwise
 * OrientationManager.CalcPosition maps the 2D position against m_Root and keeps the current z.
 * Initialize records the serialized positions so that ResetToInitialPosition can restore them
 * after SetPosition or the setters change them.
 */
using UnityEngine;

public class PositionOrientationHandler : OrientationHandler
{
	[SerializeField]
	private Transform	m_Root;

	[SerializeField]
	private bool		worldPosition	= false;
	[SerializeField]
	private Vector2		m_LandscapePosition;
	[SerializeField]
	private Vector2		m_PortraitPosition;
	[SerializeField]
	private float		m_LandscapeZ;
	[SerializeField]
	private float		m_PortraitZ;

	private Vector2		m_InitLandscapePosition;
	private Vector2		m_InitPortraitPosition;
	
	//OrientationManagerのOnChangedOrientationイベント（もしくは親ハンドラ）に登録して使用する
	protected override void OnChangedOrientation( OrientationManager.Orientation o )
	{
		Transform	trans	= transform;

		// When m_Root is unset, CalcPosition returns the world origin. Example: with m_Root at
		// (10,0,0), scale 1 and no rotation, landscape (5,2) with z 3 maps to (15,2,3).
		if( worldPosition ) {
			if( o == OrientationManager.Orientation.LANDSCAPE ) {
				trans.position	= CalcPosition( new Vector3( m_LandscapePosition.x, m_LandscapePosition.y, m_LandscapeZ ) );
			}
			else {
				trans.position	= CalcPosition( new Vector3( m_PortraitPosition.x, m_PortraitPosition.y, m_PortraitZ ) );
			}
		}
		else {
			if( o == OrientationManager.Orientation.LANDSCAPE ) {
				trans.position = OrientationManager.CalcPosition( m_Root, m_LandscapePosition, trans.position.z );
			}
			else {
				trans.position = OrientationManager.CalcPosition( m_Root, m_PortraitPosition, trans.position.z );
			}
		}
	}

	protected override void Initialize()
	{
		m_InitLandscapePosition	= m_LandscapePosition;
		m_InitPortraitPosition	= m_PortraitPosition;
	}

	/// <summary>
	/// Restores the stored values only; the object does not move until the next change or
	/// Reposition.
	/// </summary>
	public void ResetToInitialPosition()
	{
		m_LandscapePosition	= m_InitLandscapePosition;
		m_PortraitPosition	= m_InitPortraitPosition;
	}

	public void SetPosition( Vector2 portrait, Vector2 landscape )
	{
		m_LandscapePosition = landscape;
		m_PortraitPosition = portrait;
	}

	private Vector3 CalcPosition( Vector3 pos ) {
		if( m_Root == null )
			return Vector3.zero;
		return m_Root.TransformPoint( pos );
	}
	
	// getter / setter
	public Vector2 GetLandscapePosition() {
		return m_LandscapePosition;
	}

	public Vector2 GetPortraitPosition() {
		return m_PortraitPosition;
	}
	
	public Transform Root {
		get { return m_Root; }
		set { m_Root = value; }
	}

	/// <summary>
	/// Changing ParentHandler after Awake neither subscribes nor unsubscribes, since that happens
	/// only in Awake and OnDestroy.
	/// </summary>
	public OrientationHandler ParentHandler {
		get { return parentHandler; }
		set { parentHandler = value; }
	}
	
		
	public Vector2 landscapePosition {
		get { return m_LandscapePosition; }
		set { m_LandscapePosition = value; }
	}
	
	public Vector2 portraitPosition {
		get { return m_PortraitPosition; }
		set { m_PortraitPosition = value; }
	}
	
	public float LandscapeZ {
		get { return m_LandscapeZ; }
		set { m_LandscapeZ = value; }
	}

	public float PortraitZ {
		get { return m_PortraitZ; }
		set { m_PortraitZ = value; }
	}
}
