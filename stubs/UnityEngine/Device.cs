// Part of the engine stand-in: device services (the native Java bridge and the on-screen keyboard)
// that a desktop run does not have: plain stand-ins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// No Java runtime here: the player's current activity is an object, a static call on a class
	/// the host gives a stand-in for (by its name) goes to it, other calls do nothing and reads give
	/// the type's default.
	public class AndroidJavaObject
	{
		public static readonly Dictionary<string, Action<string, object[]>> Classes = new Dictionary<string, Action<string, object[]>>();
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string method, params object[] args) { }
		public T Call<T>(string method, params object[] args) { return default(T); }
		public void CallStatic(string method, params object[] args) { Action<string, object[]> call; if (Classes.TryGetValue(className, out call)) call(method, args); }
		public T CallStatic<T>(string method, params object[] args) { return default(T); }
		public T Get<T>(string field) { return default(T); }
		public T GetStatic<T>(string field) { return field == "currentActivity" ? (T)(object)new AndroidJavaObject("android.app.Activity") : default(T); }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	public enum iPhoneKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	/// The keyboard closes at once; it hands back NextText when a caller set it, else the text it opened with.
	public class iPhoneKeyboard
	{
		public static string NextText;
		public string text { get; set; }
		public bool done { get; private set; }
		public bool active { get; set; }
		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType type = iPhoneKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false)
		{
			var k = new iPhoneKeyboard { text = NextText ?? text, done = true };
			NextText = null;
			return k;
		}
	}
}
