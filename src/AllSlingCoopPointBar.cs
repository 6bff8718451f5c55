using UnityEngine;

public class AllSlingCoopPointBar : MonoBehaviour
{
	private const float maxRelativeWidth = 1f;
	
	private FlexibleSpriteBorder _border;
	private float _progress;
	
	public float NormalizedProgress {
		get {
			return _progress;
		}
		set {
			// Stored clamped to 0..1, so setting 1.3 reads back as 1.
			_progress = Mathf.Clamp01(value);
			_border.RelativeWidth = Mathf.Lerp(0f, 1f, value);
		}
	}
	
	void Awake()
	{
		_border = GetComponent<FlexibleSpriteBorder>();
	}
}
