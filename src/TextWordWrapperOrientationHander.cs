/*
 * On each orientation change, sets the limit width of the TextWordWrapper on this object to the
 * portrait or landscape value.
 */
using UnityEngine;

public class TextWordWrapperOrientationHander : OrientationHandler {
    [SerializeField]
    private float m_PortraitLimitWidth = 0.0f;

    [SerializeField]
    private float m_LandscapeLimitWidth = 0.0f;

	private TextWordWrapper m_WordWrapper = null;
	
    protected override void OnChangedOrientation(OrientationManager.Orientation o) {
		// The wrapper is looked up again on every call, so it must be on this object whenever the
		// orientation changes.
		m_WordWrapper = GetComponent<TextWordWrapper>();
        switch (o) {
        case OrientationManager.Orientation.PORTRAIT:
            m_WordWrapper.limitWidth = m_PortraitLimitWidth;
            break;
        case OrientationManager.Orientation.LANDSCAPE:
            m_WordWrapper.limitWidth = m_LandscapeLimitWidth;
            break;
        }
    }

	protected override void Initialize() {
		base.Initialize();
	}
}
