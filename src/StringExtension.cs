using UnityEngine;

/// <summary>
/// Rich-text markup for log lines.
/// </summary>
public static class StringExtension
{
	/// <summary>
	/// The text wrapped in a color tag, e.g. &lt;color=#FFFF00FF&gt;text&lt;/color&gt;.
	/// </summary>
	public static string Color(this string text, UnityEngine.Color color)
	{
		Color32 c = color;
		return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>{4}</color>", c.r, c.g, c.b, c.a, text);
	}

	/// <summary>
	/// Whether the text is from min to max characters long.
	/// </summary>
	public static bool CheckLength(this string text, int min, int max)
	{
		return text != null && min <= text.Length && text.Length <= max;
	}
}
