/*
 * Switches a RecursivelyColorSetter between named color presets, either at once or animated with
 * an iTween ValueTo. Every SetColor call, including each tween step, records currentColor, so a
 * new tween starts from wherever the last one stopped. currentColorName changes to the target as
 * soon as a tween starts. When a tween finishes, the callback passed to PlayTween receives this
 * object.
 */
using UnityEngine;
using System;

/// <summary>
/// Color系をtweenしたい場合に使う コンポーネント
/// </summary>
[RequireComponent(typeof(RecursivelyColorSetter))]
public class ToggleColorTweener : MonoBehaviour
{
	Action<GameObject> AnimationCompleted;

	[System.Serializable]
	public class NamedColors
	{
		//==============================
		[SerializeField]
		NamedColor[] list;
		//--------------------------------

		public NamedColor Find(string name)
		{
			// Array.Find returns null when no entry matches; PlayTween and OnDrawGizmos check for
			// that.
			return 
				Array.Find(list, e => e.name == name);
		}

		public NamedColor this[int index]
		{
			set
			{
				list[index] = value;
			}
			get
			{
				return 
					list[index];
			}
		}

		public NamedColor this[string name]
		{
			get
			{
				return 
					Find(name);
			}
		}


		public int Count
		{
			get { return list.Length; }
		}
	}

	[System.Serializable]
	public class NamedColor
	{
		public string name;
		public Color color;
		public float delay;
	}

	//==============================
	[SerializeField]
	NamedColors colors = null;

	[SerializeField]
	float time;

	[SerializeField]
	iTween.EaseType easetype;
	//--------------------------------

	/// <summary>
	/// 現在設定されている色の名前
	/// </summary>
	public string CurrentColorName { get { return currentColorName; } }

	Color currentColor;
	string currentColorName;

	RecursivelyColorSetter colorSetter;

	[SerializeField]
	string debugColorName;

	void Awake()
	{
		// An empty preset list leaves the name null and the color at its default.
		if (0 < colors.Count)
		{
			currentColorName = colors[0].name;
			currentColor = colors[0].color;
		}

		colorSetter = GetComponent<RecursivelyColorSetter>();
	}

	public void Init()
	{
		if (0 < colors.Count)
		{
			currentColorName = colors[0].name;
			currentColor = colors[0].color;
		}
		AnimationCompleted = null;
		// Applies preset 0 at once and drops any pending completion callback.
		Set(currentColorName);
	}

	public void Set(string nextName)
	{
		SetColor(colors[nextName].color);
		currentColorName = nextName;
	}

	public void PlayTween(string nextName, Action<GameObject> AnimationCompleted = null)
	{
		this.AnimationCompleted = AnimationCompleted;

		var currentNamedColor = colors[currentColorName];
		var nextNamedColor  = colors[nextName];

		if(nextNamedColor == null)
		{
			Debug.LogError("[ToggleColorTweener] " +  nextName + " is not found");
			return;
		}

		// Asking for the preset already current returns without starting a tween or invoking the
		// callback.
		if(currentNamedColor.name == nextNamedColor.name) return;

		iTween.Stop(gameObject);
		// Stopping first and reapplying currentColor makes the new tween start from the color on
		// screen, even partway through an earlier tween.
		SetColor(currentColor);

		// The delay comes from the target preset. onupdate sends each step to SetColor, and
		// oncomplete names the method iTween calls on this object at the end.
		iTween.ValueTo(gameObject, iTween.Hash
		(
			"id",		name + "ValueTo" + nextNamedColor.name,
			"name",		name + "ValueTo" + nextNamedColor.name,
			"from", 	currentColor, 
			"to",		nextNamedColor.color,
			"time",		time,
			"delay",	nextNamedColor.delay,
			"easetype", easetype,
			"looptype", iTween.LoopType.none,
			"onupdate", (Action<Color>)SetColor,
			"oncomplete", "OnAnimationCompleted")
		);

		// Set before the tween ends, so StopCurrentTween jumps straight to the target color.
		currentColorName = nextName;
	}

	/// <summary>
	/// 再生をストップした際に使います
	/// </summary>
	public void StopCurrentTween()
	{
		iTween.Stop(gameObject);
		Set(currentColorName);
	}

	void OnAnimationCompleted()
	{
		if(AnimationCompleted != null)
			AnimationCompleted(gameObject);
	}

	void SetColor(Color c)
	{
		// SetColor can run from OnDrawGizmos in the editor, where Awake has not assigned
		// colorSetter.
		if(colorSetter == null)
			colorSetter = GetComponent<RecursivelyColorSetter>();

		currentColor = c;

		colorSetter.SetColor(c);
	}

	void OnDrawGizmos()
	{
		// 編集しかしない前提
		if( Application.isPlaying )	return;

		if(colorSetter == null)
			colorSetter = GetComponent<RecursivelyColorSetter>();

		// An empty debugColorName runs Init, which previews preset 0. A name matching no preset
		// changes nothing.
		if(string.IsNullOrEmpty(debugColorName))
			Init();

		if(colors.Count <=0) return;

		var c = colors[debugColorName];
		if(c == null) return;

		currentColorName = c.name;
		SetColor(c.color);
	}
}
