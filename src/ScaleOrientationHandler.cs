/*
 * Sets this object's local scale per orientation. It then passes that scale, together with the
 * button's current PressedScale, to SetScaleSetting on an EX2D_Button on the same object.
 */
using UnityEngine;

public class ScaleOrientationHandler : OrientationHandler
{
	private EX2D_Button m_Button = null;

	public Vector3 portraitLocalScale = new Vector3( 1, 1, 1 );
	public Vector3 landscapeLocalScale = new Vector3( 1, 1, 1 );
	
	protected override void OnChangedOrientation( OrientationManager.Orientation orientation )
	{
		switch( orientation )
		{
		case OrientationManager.Orientation.PORTRAIT:
			transform.localScale = portraitLocalScale;
			break;
		case OrientationManager.Orientation.LANDSCAPE:
			transform.localScale = landscapeLocalScale;
			break;
		}
		
		// The button is looked up lazily, and looked up again on each change while none is found.
		if( m_Button == null )
		{
			m_Button = gameObject.GetComponent< EX2D_Button >();
		}
		
		if( m_Button != null )
		{
			m_Button.SetScaleSetting( transform.localScale, m_Button.PressedScale );
		}
	}
}
