using UnityEngine;

/// <summary>
/// Shows the child object made for the current screen orientation and hides the other.
/// </summary>
public class OrientationSwitch : OrientationHandler {

	[SerializeField]
	GameObject portrait;

	[SerializeField]
	GameObject landscape;

	public GameObject Current {
		get { return m_CurrentOrientation == OrientationManager.Orientation.LANDSCAPE ? landscape : portrait; }
	}

	protected override void OnChangedOrientation( OrientationManager.Orientation o ) {
		m_CurrentOrientation = o;
		portrait.SetActive( o != OrientationManager.Orientation.LANDSCAPE );
		landscape.SetActive( o == OrientationManager.Orientation.LANDSCAPE );
	}
}
