// Part of the engine stand-in: immediate-mode debug GUI and low-level drawing. Nothing is drawn. The
// engine calls each running behaviour's OnGUI once a frame; there the player (the host, a test) acts
// as a mouse would: a button is pressed by its text, a text field typed into and a slider dragged by
// its place among the fields or sliders that frame lays out (from 0). What was not acted on hands
// back the value it was given.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption { }

	public static class GUI
	{
		static string pressed;
		static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
		static readonly Dictionary<int, float> dragged = new Dictionary<int, float>();
		static int fields, sliders;

		/// The button of that text is pressed in the next GUI pass.
		public static void Press(string text) { pressed = text; }
		/// The text field at that place holds the text typed after the next GUI pass.
		public static void Type(int field, string text) { typed[field] = text; }
		/// The slider at that place is dragged to the value (within its ends) in the next GUI pass.
		public static void Drag(int slider, float value) { dragged[slider] = value; }

		/// One frame's GUI: each behaviour's OnGUI is called, then what the player did is over.
		internal static void Pass(System.Action onGUI)
		{
			fields = sliders = 0;
			onGUI();
			pressed = null;
			typed.Clear();
			dragged.Clear();
		}
		internal static bool Pressed(string text)
		{
			if (pressed == null || pressed != text) return false;
			pressed = null;
			return true;
		}
		internal static string Field(string text)
		{
			string t;
			return typed.TryGetValue(fields++, out t) ? t : text;
		}
		internal static float Slider(float value, float left, float right)
		{
			float v;
			return dragged.TryGetValue(sliders++, out v) ? Mathf.Clamp(v, Mathf.Min(left, right), Mathf.Max(left, right)) : value;
		}

		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;
		public static bool Button(Rect position, string text) { return Pressed(text); }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static void Label(Rect position, string text) { }
		public static float HorizontalSlider(Rect position, float value, float left, float right) { return Slider(value, left, right); }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] options) { return GUI.Slider(value, left, right); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
	}

	public static class GL
	{
		public const int LINES = 1;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
	}

	public sealed class LightmapData { public Texture2D lightmapFar; }
	public static class LightmapSettings { public static LightmapData[] lightmaps { get; set; } = new LightmapData[0]; }
}
