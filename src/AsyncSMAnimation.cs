/*
 * Each frame, sets the speed of every SmoothMoves animation state on this object to the
 * slow-motion controller's FixedTimeScale.
 */
using UnityEngine;
using SmoothMoves;

public class AsyncSMAnimation : MonoBehaviour {

	AnimationStateSM [] states;

	void Start () {
		// Without a controller, the component removes itself, so Update never reads a null
		// instance.
		if (Singleton<SlowmoController>.I == null) {
			Destroy (this);
			return;
		}

		if (GetComponent<BoneAnimation> ()) {
			states = GetComponent<BoneAnimation> ().mAnimationStates;
		}
	}

	void Update () {
		if (states != null) {
			foreach (AnimationStateSM state in states) {
				state.speed = Singleton<SlowmoController>.I.FixedTimeScale;
			}
		}
	}
}
