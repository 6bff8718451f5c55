/*
 * Resizes an exSpriteBorder on each orientation change. It picks the landscape or portrait size
 * and, unless that orientation's world-size flag is set, converts it through OrientationManager.
 * Only the axes allowed by resizeX and resizeY are written before the border is committed.
 */
using UnityEngine;

public class BorderSizeOrientationHandler : OrientationHandler
{
	[SerializeField]
	private exSpriteBorder m_Border;
	[SerializeField]
	private bool resizeX = true;
	[SerializeField]
	private bool resizeY = true;	
	
	public bool worldSizeLandscape;
	[SerializeField]
	private Vector2 m_LandscapeSize;
	public bool worldSizePortrait;
	[SerializeField]
	private Vector2 m_PortraitSize;
	
	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
		Vector2 size;
		
		// Any orientation other than LANDSCAPE, UNKNOWN included, takes the portrait branch.
		if( o == OrientationManager.Orientation.LANDSCAPE ) {
			if( worldSizeLandscape )
				size = m_LandscapeSize;
			else
				size = OrientationManager.CalcSizeForLandscape( m_LandscapeSize );
		}
		else {
			if( worldSizePortrait )
				size = m_PortraitSize;
			else
				size = OrientationManager.CalcSizeForPortrait( m_PortraitSize );
		}

		SetSize( size );
	}
	
	protected void SetSize( Vector2 size )
	{
		if( resizeX )
			m_Border.width = size.x;
		if( resizeY )
			m_Border.height = size.y;
		m_Border.Commit();
	}
	
	public Vector2 LandscapeSize {
		get { return m_LandscapeSize; }
		set { m_LandscapeSize = value; }
	}

	public Vector2 PortraitSize {
		get { return m_PortraitSize; }
		set { m_PortraitSize = value; }
	}
}
