/*
 * Extends the position handler by also setting a per-orientation local scale. The scale is copied
 * to an EX2D_Button's DefaultScale when one is present.
 */
using UnityEngine;

public class ScalePositionOrientationHandler : PositionOrientationHandler {

	[SerializeField]
	private Vector3		m_LandscapeScale;
	[SerializeField]
	private Vector3		m_PortlaitScale;

	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
		// Position is applied first; setting the object's own scale afterwards does not move its
		// origin.
		base.OnChangedOrientation( o );

		EX2D_Button b = GetComponent<EX2D_Button>();

		Vector3 scale = Vector3.one;
		if( o == OrientationManager.Orientation.LANDSCAPE ) {
			scale = m_LandscapeScale;
		}
		else {
			scale = m_PortlaitScale;
		}
		transform.localScale = scale;
		if( b != null ) {
			b.DefaultScale = scale;
		}
	}

	public Vector3 landscapeScale {
		get { return m_LandscapeScale; }
		set { m_LandscapeScale = value; }
	}
	
	public Vector3 portlaitScale {
		get { return m_PortlaitScale; }
		set { m_PortlaitScale = value; }
	}
}
