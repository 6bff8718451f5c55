/*
 * Holds serialized references to a transform tweener and a colour tweener.
 */
using UnityEngine;

public class AutoToggleTweener : MonoBehaviour {
	[SerializeField]
	private ToggleTransformTweener transformTweener;
	[SerializeField]
	private ToggleColorTweener colorTweener;
}
