/*
 * Scales this object evenly in x and y by the screen's aspect ratio over a base screen size for
 * the current orientation, clamped to per-orientation limits. GetAspect and CalcPosition map a
 * viewport point to a position under a view root, using the GUI camera's height and an aspect
 * bounded by the base ratio.
 */
using UnityEngine;

public class ResolutionScaleOrientationHandler : OrientationHandler {

	[SerializeField]
	private Transform	m_Root;

	[SerializeField]
	private Vector2		m_BaseScreenSizePortrait		= new Vector2(450.0f, 800.0f);
	[SerializeField]
	private Vector2		m_BaseScreenSizeLandscape		= new Vector2(800.0f, 450.0f);

	[SerializeField]
	private float		m_PortraitScaleMin			= 1.0f;
	[SerializeField]
	private float		m_PortraitScaleMax			= 1.0f;
	[SerializeField]
	private float		m_LandscapeScaleMin			= 0.20f;
	[SerializeField]
	private float		m_LandscapeScaleMax			= 1.0f;

	[SerializeField]
	private bool		m_IsLocal					= true;

	protected override void OnChangedOrientation( OrientationManager.Orientation o )
	{
		Transform	trans	= transform;

		float scale = 1.0f;

		if( m_IsLocal )
		{
			if( o == OrientationManager.Orientation.LANDSCAPE ) {
				scale = GetScale( m_BaseScreenSizeLandscape, m_LandscapeScaleMin, m_LandscapeScaleMax );
			}
			else {
				scale = GetScale( m_BaseScreenSizePortrait, m_PortraitScaleMin, m_PortraitScaleMax );
			}
			trans.localScale	= new Vector3( scale, scale, 1.0f );
		}
		else
		{
			if( o == OrientationManager.Orientation.LANDSCAPE ) {
				scale = GetScale( m_BaseScreenSizeLandscape, m_LandscapeScaleMin, m_LandscapeScaleMax );
			}
			else {
				scale = GetScale( m_BaseScreenSizePortrait, m_PortraitScaleMin, m_PortraitScaleMax );
			}
			// With the parent detached, localScale equals world scale. Assigning the parent back
			// keeps the world transform, so the object ends at exactly that world scale.
			Transform parent = trans.parent;
			trans.parent = null;
			trans.localScale = new Vector3( scale, scale, 1.0f );
			trans.parent = parent;
		}
		
	}

	public virtual float GetScale( Vector2 baseScreen, float min, float max )
	{
		float scale = 1.0f;

		// Example: a 1600x900 screen against the 800x450 landscape base gives 1.78 / 1.78 = 1. A
		// 1200x900 screen gives 1.33 / 1.78 = 0.75, inside the default 0.20 to 1.0 range.
		scale = (float)Screen.width / (float)Screen.height / (baseScreen.x / baseScreen.y);

		if( scale < min )
			scale = min;
		else if( scale > max )
			scale = max;

		return scale;
	}

	public float GetAspect()
	{
		float currentAspect = (float)Screen.width / (float)Screen.height;

		float aspect = 1.0f;
		// In landscape the base ratio works as a floor, and in portrait as a ceiling. A 1.5 screen
		// against 800x450 returns 1.78, and a 0.6 portrait screen against 450x800 returns 0.5625.
		if( currentAspect > 1.0f ) {
			aspect = m_BaseScreenSizeLandscape.x / m_BaseScreenSizeLandscape.y;
			if( aspect > currentAspect )
				return aspect;
		}
		else {
			aspect = m_BaseScreenSizePortrait.x / m_BaseScreenSizePortrait.y;
			if( aspect < currentAspect )
				return aspect;
		}
		return currentAspect;
	}
	
	public Vector3 CalcPosition( Transform viewRoot, Vector3 viewportPoint, float zPosition ) {
		float guiHeight = 400.0f;
		
		if (Singleton<GUIManager>.I != null && Singleton<GUIManager>.I.GUICamera != null) {
			guiHeight = Singleton<GUIManager>.I.GUICamera.orthographicSize;
		}
		
		// screenAspect is 1 when GetAspect returns the screen's own ratio, and otherwise it is the
		// bounded ratio over the real one. The y extent is scaled by it, and the x extent by
		// GetAspect.
		float screenAspect = GetAspect() / ( (float)Screen.width / (float)Screen.height );
		//横の時にはクランプしない
		if( m_CurrentOrientation != OrientationManager.Orientation.LANDSCAPE )
		{
			screenAspect = Mathf.Clamp( screenAspect, PortraitScaleMin, PortraitScaleMax );
		}

		Vector3 v = new Vector3( (viewportPoint.x - 0.5f) * guiHeight * 2.0f * GetAspect(), 
		                         (viewportPoint.y - 0.5f) * guiHeight * 2.0f * screenAspect, 0 );
		if( viewRoot )
			v = viewRoot.TransformPoint( v );
		return new Vector3( v.x, v.y, zPosition );
	}

	// getter / setter
	public Transform Root {
		get { return m_Root; }
		set { m_Root = value; }
	}

	public OrientationHandler ParentHandler {
		get { return parentHandler; }
		set { parentHandler = value; }
	}
	
	public float PortraitScaleMin {
		get { return m_PortraitScaleMin; }
		set { m_PortraitScaleMin = value; }
	}

	public float PortraitScaleMax {
		get { return m_PortraitScaleMax; }
		set { m_PortraitScaleMax = value; }
	}

	public float LandscapeScaleMin {
		get { return m_LandscapeScaleMin; }
		set { m_LandscapeScaleMin = value; }
	}

	public float LandscapeScaleMax {
		get { return m_LandscapeScaleMax; }
		set { m_LandscapeScaleMax = value; }
	}

}
