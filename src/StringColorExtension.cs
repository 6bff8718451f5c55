using UnityEngine;

public static class StringColorExtension
{
	/// <summary>
	/// The text in the rich-text colour tag of the colour, for the console.
	/// </summary>
	public static string Color(this string text, Color color)
	{
		Color32 c = color;
		return string.Format("<color=#{0:x2}{1:x2}{2:x2}>{3}</color>", c.r, c.g, c.b, text);
	}
}
