/*
 * Snaps or tweens its object's local position, Euler rotation and scale to one of the named
 * entries set in the inspector, and remembers the last name chosen. PlayTween captures the current
 * transform and has iTween drive a value from 0 to 1, which Apply blends with, then calls the
 * stored callback.
 */
using UnityEngine;
using System;

/// <summary>
/// Moves its object between named local transforms (position, rotation, scale), set at once or
/// tweened; the transform counterpart of ToggleColorTweener.
/// </summary>
public class ToggleTransformTweener : MonoBehaviour
{
	Action<GameObject> AnimationCompleted;

	[System.Serializable]
	public class NamedTransform
	{
		public string name;
		public Vector3 position;
		public Vector3 rotation;
		public Vector3 scale = Vector3.one;
		public float delay;
	}

	[SerializeField]
	NamedTransform[] transforms = new NamedTransform[0];

	[SerializeField]
	float time;

	[SerializeField]
	iTween.EaseType easetype;

	string currentTransformName;
	NamedTransform from;
	NamedTransform to;

	/// <summary>
	/// 現在設定されている Transform の名前
	/// </summary>
	public string CurrentTransformName { get { return currentTransformName; } }

	void Awake()
	{
		// Only records the first name; the transform does not change until Init or Set runs.
		if (0 < transforms.Length)
			currentTransformName = transforms[0].name;
	}

	NamedTransform Find(string name)
	{
		return Array.Find(transforms, e => e.name == name);
	}

	public void Init()
	{
		AnimationCompleted = null;
		if (0 < transforms.Length)
			Set(transforms[0].name);
	}

	public void Set(string nextName)
	{
		var next = Find(nextName);
		if (next != null)
			Apply(next, next, 1.0f);
		// The name is recorded even when no entry matches, and the transform is left as it was.
		currentTransformName = nextName;
	}

	public void PlayTween(string nextName, Action<GameObject> AnimationCompleted = null)
	{
		// Stored before the name check, so an unknown name still replaces the earlier callback.
		this.AnimationCompleted = AnimationCompleted;
		var next = Find(nextName);
		if (next == null)
		{
			Debug.LogError("[ToggleTransformTweener] " + nextName + " is not found");
			return;
		}
		// Stopping first keeps an older tween's onupdate from writing over this one; from is then
		// taken mid-way if a tween was running.
		iTween.Stop(gameObject);
		from = new NamedTransform { position = transform.localPosition, rotation = transform.localEulerAngles, scale = transform.localScale };
		to = next;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0.0f,
			"to", 1.0f,
			"time", time,
			"delay", next.delay,
			"easetype", easetype,
			"looptype", iTween.LoopType.none,
			"onupdate", (Action<float>)(t => Apply(from, to, t)),
			"oncomplete", "OnAnimationCompleted"));
		// Recorded at the start, so StopCurrentTween snaps straight to this target.
		currentTransformName = nextName;
	}

	public void StopCurrentTween()
	{
		iTween.Stop(gameObject);
		Set(currentTransformName);
	}

	void Apply(NamedTransform a, NamedTransform b, float t)
	{
		transform.localPosition = Vector3.Lerp(a.position, b.position, t);
		// Angles blend component by component, not by the shorter arc: going from 350 to 10
		// degrees passes through 180.
		transform.localEulerAngles = Vector3.Lerp(a.rotation, b.rotation, t);
		transform.localScale = Vector3.Lerp(a.scale, b.scale, t);
	}

	void OnAnimationCompleted()
	{
		if (AnimationCompleted != null)
			AnimationCompleted(gameObject);
	}
}
