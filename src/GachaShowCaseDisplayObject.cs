/*
 * Plays the entrance tweens of one showcase item. On its first call, Appear stores the transform's
 * rest position, rotation and scale, then starts each configured TweenDefinition. Each one sets
 * the transform to a start pose and drives it back to the stored rest values through
 * iTween.ValueTo. Duration gives the longest delay plus duration, so a caller can wait for every
 * tween. The rest pose is captured once, so later calls return to the first pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaShowCaseDisplayObject : MonoBehaviour {

	/// <summary>
	/// Serializable so each tween's timing is set in the inspector; parameter is read only by
	/// ROTATE, as Y degrees.
	/// </summary>
	[System.Serializable]
	public class TweenDefinition {
		public enum TweenType {
			POPUP,
			ROTATE,
			FADE,
			SCALE_PUNCH
		}
		public float delay;
		public float duration;
		public float parameter;
		public TweenType tweenType;

		public void StartTween(GachaShowCaseDisplayObject owner, System.Action onFinished = null) {
			switch(tweenType) {
			// FADE performs no animation and calls onFinished immediately.
			case TweenType.POPUP:
				StartPopUp(owner, onFinished);
				break;
			case TweenType.ROTATE:
				StartRotate(owner, onFinished);
				break;
			case TweenType.FADE:
				StartFade(owner, onFinished);
				break;
			case TweenType.SCALE_PUNCH:
				StartScalePunch(owner, onFinished);
				break;
			}
		}

		/// <summary>
		/// Flies from tweenCenterPosition to the rest world position while growing from near-zero
		/// scale; only the position tween reports completion.
		/// </summary>
		void StartPopUp(GachaShowCaseDisplayObject owner, System.Action onFinished) {
			Vector3 from = owner.tweenCenterPosition.position;
			Vector3 fromScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
			StartPositionFrom(owner, from, iTween.EaseType.easeOutElastic, onFinished);
			StartScaleFrom(owner, fromScale, iTween.EaseType.easeOutElastic);
		}

		/// <summary>
		/// Spins by parameter degrees around Y back to rest while X and Z scale grow from near
		/// zero.
		/// </summary>
		void StartRotate(GachaShowCaseDisplayObject owner, System.Action onFinished) {
			Vector3 rot = new Vector3(0, parameter, 0);
			Vector3 scale = owner.transform.localScale.MergeX(0.0001f).MergeZ (0.0001f);
			StartRotateBy(owner, rot, iTween.EaseType.easeOutExpo, onFinished);
			StartScaleFrom(owner, scale, iTween.EaseType.easeOutExpo);
		}

		void StartFade(GachaShowCaseDisplayObject owner, System.Action onFinished) {
			if(onFinished != null) {
				onFinished();
			}
		}

		/// <summary>
		/// Grows height from near zero to the rest scale.
		/// </summary>
		void StartScalePunch(GachaShowCaseDisplayObject owner, System.Action onFinished) {
			var from = owner.transform.localScale.MergeY(0.0001f);
			StartScaleFrom(owner, from, iTween.EaseType.easeOutElastic, onFinished);
		}

		void StartPositionFrom(GachaShowCaseDisplayObject owner, Vector3 from, iTween.EaseType easeType, System.Action onFinished = null) {
			Vector3 defaultPostion = owner.cachedDefaultWorldPosition;
			// Setting the start pose now, before iTween's delay, keeps the rest pose from showing
			// during the delay.
			owner.transform.position = from;
			Debug.Log("defaultPostion : " + defaultPostion + " from : " + from);
			ValueTo<Vector3>(owner.gameObject, easeType, from, defaultPostion, (Vector3 v)=>{
				owner.transform.position = v;
			}, (Vector3 v)=>{
				// Snaps exactly to the rest value so easing does not leave a small offset.
				owner.transform.position = defaultPostion;
				if(onFinished != null) {
					onFinished();
				}
			});
		}

		void StartScaleFrom(GachaShowCaseDisplayObject owner, Vector3 from, iTween.EaseType easeType, System.Action onFinished = null) {
			// YRotater is paused while scale animates and re-enabled on completion.
			YRotater rotater = owner.GetComponent<YRotater>();
			if(rotater != null) {
				rotater.enabled = false;
			}
			Vector3 defaultScale = owner.cachedDefaultScale;
			owner.transform.localScale = from;
			ValueTo<Vector3>(owner.gameObject, easeType, from, defaultScale, (Vector3 v)=>{
				owner.transform.localScale = v;
			}, (Vector3 v)=>{
				owner.transform.localScale = defaultScale;
				if(rotater != null) {
					rotater.enabled = true;
				}
				if(onFinished != null) {
					onFinished();
				}
			});
		}

		void StartRotateBy(GachaShowCaseDisplayObject owner, Vector3 amount, iTween.EaseType easeType, System.Action onFinished = null) {
			Vector3 defaultRotation = owner.cachedDefaultRotation.eulerAngles;
			// For example, a rest Y of 30 and an amount of 90 start the tween at -60 and end it at
			// 30.
			Vector3 from = defaultRotation - amount;
			owner.transform.localRotation = Quaternion.Euler(from);
			ValueTo<Vector3>(owner.gameObject, easeType, from, defaultRotation, (Vector3 v)=> {
				owner.transform.localRotation = Quaternion.Euler(v);
			}, (Vector3 v)=> {
				owner.transform.localRotation = Quaternion.Euler(defaultRotation);
				if(onFinished != null) {
					onFinished();
				}
			});
		}

		/// <summary>
		/// A one-shot iTween value tween that uses this definition's duration and delay and reports
		/// each value through the callbacks.
		/// </summary>
		void ValueTo<T>(GameObject obj, iTween.EaseType easeType, T fromValue, T toValue, System.Action<T> onUpdate, System.Action<T> onComplete) {
			iTween.ValueTo(obj, iTween.Hash(
				"from", fromValue,
				"to", toValue,
				"looptype", iTween.LoopType.none,
				"easetype", easeType,
				"time", duration,
				"delay", delay,
				"onupdate", onUpdate,
				"oncomplete", onComplete
			));
		}
	}

	bool isTransformCached = false;

	[SerializeField]
	private List<TweenDefinition> tweenDefinitions;

	/// <summary>
	/// Assigned by the showcase before Appear; POPUP reads it as its start point.
	/// </summary>
	[HideInInspector]
	public Transform tweenCenterPosition;

	/// <summary>
	/// Activates the object first; each tween's completion only logs.
	/// </summary>
	public void Appear(bool withTween) {
		gameObject.SetActive(true);
		if(!isTransformCached) {
			CacheTransforms();
			isTransformCached = true;
		}
		if(withTween) {
			foreach(var tweenDefinition in tweenDefinitions) {
				tweenDefinition.StartTween(this, () => {
					Debug.Log("Finish tween : " + gameObject.name);
				});
			}
		}
	}

	/// <summary>
	/// Applies one delay to every tween, which also raises or lowers Duration.
	/// </summary>
	public void SetDelay(float delay) {
		foreach(var tweenDefinition in tweenDefinitions) {
			tweenDefinition.delay = delay;
		}
	}

	Vector3 _cachedDefaultWorldPosition;
	Vector3 _cachedDefaultLocalPosition;
	Quaternion _cachedDefaultRotation;
	Vector3 _cachedDefaultScale;

	/// <summary>
	/// For example, tweens with delay and duration of 0.2 and 1.0, and 0.5 and 0.4, give 1.2.
	/// </summary>
	public float Duration {
		get {
			float totalDuration = 0;

			foreach (var tweenDefinition in tweenDefinitions) {
				float duration = tweenDefinition.delay + tweenDefinition.duration;
				if (totalDuration < duration) {
					totalDuration = duration;
				}
			}
			return totalDuration;
		}
	}

	void CacheTransforms() {
		_cachedDefaultWorldPosition = transform.position;
		_cachedDefaultLocalPosition = transform.localPosition;
		_cachedDefaultRotation = transform.localRotation;
		_cachedDefaultScale = transform.localScale;
	}

	public Vector3 cachedDefaultWorldPosition {
		get {
			return _cachedDefaultWorldPosition;
		}
	}

	public Vector3 cachedDefaultLocalPosition {
		get {
			return _cachedDefaultLocalPosition;
		}
	}

	public Quaternion cachedDefaultRotation {
		get {
			return _cachedDefaultRotation;
		}
	}

	public Vector3 cachedDefaultScale {
		get {
			return _cachedDefaultScale;
		}
	}
}
