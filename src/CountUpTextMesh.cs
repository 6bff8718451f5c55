/*
 * Shows a count-up value on a TextMesh; the current value is parsed back from the text, and
 * unparseable text reads as 0.
 */
using UnityEngine;

/// <summary>
/// カウントアップラベル (TextMesh)
/// </summary>
public class CountUpTextMesh : CountUpLabelBase
{
	public override int GetCurrentValue()
	{
		int curr = 0;
		int.TryParse(label.text, out curr);
		return curr;
	}

	public override void SetText(int value)
	{
		if (label != null) {
			label.text = string.Format(numberFormat, value);
		}
	}

	[SerializeField] private TextMesh label;
}
