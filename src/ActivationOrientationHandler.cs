/*
 * Shows the target object only in m_ActiveOrientation, by switching either its renderer or its
 * active state. With no target set, it acts on its own GameObject.
 */
using UnityEngine;

public class ActivationOrientationHandler : OrientationHandler {
	
	public enum TYPE {
		NONE = -1,
		RENDERER,
		ACTIVE,
		MAX
	}

	public OrientationManager.Orientation m_ActiveOrientation;
	public TYPE m_ActiveType = TYPE.RENDERER;
	public GameObject m_TargetObj = null;

	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
		if( m_TargetObj == null ) { m_TargetObj = gameObject; }

		// NONE and MAX match no case, so with either of them a change leaves the target untouched.
		switch( m_ActiveType ) {
		case TYPE.RENDERER:
			m_TargetObj.renderer.enabled = o == m_ActiveOrientation;
			break;
		case TYPE.ACTIVE:
			m_TargetObj.SetActive( o == m_ActiveOrientation );
			break;
		}
	}	
}
